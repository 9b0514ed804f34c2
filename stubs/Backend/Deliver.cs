// Part of the plain stand-in of the platform's servers: deliver projects and their covers, held as the synced tables DeliverProject and DeliverProjectCover.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class Deliver
    {
        public static void Map(WebApplication app)
        {
            foreach (var table in new[] { "DeliverProject", "DeliverProjectCover" }) Store.Data.Tables.TryAdd(table, new System.Collections.Generic.List<JObject>());
            // A cover row has the id of its project and is seen only with a project of the caller's tenant.
            Tables.Scope["DeliverProjectCover"] = (c, row) => Store.Data.Tables["DeliverProject"].Any(p => Tables.Id(p) == Tables.Id(row) && p.Value<string>("_org") == c.Org.Key);
        }
    }
}
