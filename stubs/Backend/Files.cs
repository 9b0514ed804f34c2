// Part of the plain stand-in of the platform's servers: cover, attachment and avatar uploads, and the files they become (served at /files/{id}/{name}).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class SeedFile { public Guid Id; public string Name, Color = "#808080"; }

    public static class Files
    {
        private const long MaxSize = 20 * 1024 * 1024;

        public static void Map(WebApplication app)
        {
            app.MapGet("/files/{id}/{name}", (Guid id, string name) =>
            {
                lock (Store.Gate)
                    return Store.Files.TryGetValue(id, out var f) ? Results.File(f.Data, f.ContentType ?? "application/octet-stream", f.Name) : Results.NotFound();
            });
            // IdeaFile for ideas, SuggestionFile for suggestions; either prefix finds an idea, a suggestion or one of the caller's drafts.
            foreach (var kind in new[] { "IdeaFile", "SuggestionFile" })
            {
                app.On("POST", $"/api/{kind}/addcover/{{id}}", AddCover);
                app.On("POST", $"/api/{kind}/addattachment/{{id}}", AddAttachment);
                app.On("POST", $"/api/{kind}/deletecover/{{id}}", DeleteCover);
                app.On("POST", $"/api/{kind}/deleteattachment", DeleteAttachments);
            }
            app.On("POST", "/api/UserFile/addcover", c =>
            {
                if (Save(c, out var error) is not StoredFile f) return error;
                c.Me.ProfileImageUrl = Url(f);
                return Details(f, true);
            });
            app.On("POST", "/api/UserFile/deletecover/{id}", c =>
            {
                if (c.Id() != c.Me.Id) return Web.Forbidden("Only your own picture can be removed");
                c.Me.ProfileImageUrl = null;
                return true;
            });
        }

        // Seeded files are solid-colour PNG pictures made at start.
        public static void Seed(IEnumerable<SeedFile> files)
        {
            foreach (var f in files ?? Enumerable.Empty<SeedFile>())
                Store.Files[f.Id] = new StoredFile { Id = f.Id, Name = f.Name, ContentType = "image/png", Data = Png(f.Color) };
        }

        private static string Url(StoredFile f) => $"{Web.Base}/files/{f.Id}/{Uri.EscapeDataString(f.Name)}";

        private static JObject Details(StoredFile f, bool cover)
        {
            var json = new JObject { ["Id"] = f.Id, ["FileName"] = f.Name, ["Size"] = f.Data.Length, ["Url"] = Url(f) };
            if (cover) json["OriginalUrl"] = Url(f);
            return json;
        }

        private static StoredFile Save(Ctx c, out object error)
        {
            error = !Identity.SecretOk(c) ? Web.Error(401, "Unknown application secret")
                : c.File == null ? Web.Bad("A multipart file is required") : c.File.Length > MaxSize ? Web.Error(413, "The file is too large") : null;
            if (error != null) return null;
            using var data = new MemoryStream();
            c.File.CopyTo(data);
            var name = Path.GetFileName(c.File.FileName ?? "file").Trim('"');
            var f = new StoredFile { Id = Guid.NewGuid(), Name = name.Length == 0 ? "file" : name, ContentType = c.File.ContentType, Data = data.ToArray() };
            Store.Files[f.Id] = f;
            return f;
        }

        // The idea, suggestion or draft the caller may change, with the cover table its cover is listed in.
        private static (Post, Draft, object) Target(Ctx c, Guid id)
        {
            if (Store.PostById(id) is Post p)
            {
                var ch = Store.ChallengeById(p.ChallengeId);
                if (ch == null || !Think.Visible(c, ch)) return (null, null, Web.NotFound());
                return Think.CanEdit(c, p, ch) ? (p, null, null) : (null, null, Web.Forbidden());
            }
            var d = Store.Data.Drafts.FirstOrDefault(x => x.Id == id && x.CreatedBy == c.Me.Id);
            return d != null ? (null, d, null) : (null, null, Web.NotFound());
        }

        private static void CoverRow(Ctx c, Post p, StoredFile f)
        {
            var table = Store.Data.Tables[p.Kind == "Idea" ? "ChallengeIdeaCover" : "ChallengeSuggestionCover"];
            var row = table.FirstOrDefault(r => Tables.Id(r) == p.Id.ToString());
            if (row == null) table.Add(row = new JObject { ["id"] = p.Id.ToString(), ["_challengeId"] = p.ChallengeId.ToString() });
            row["url"] = f == null ? null : Url(f); row["originalUrl"] = row["url"];
            row["fileName"] = f?.Name; row["size"] = f?.Data.Length ?? 0; row["key"] = f?.Id.ToString(); row["deleted"] = f == null;
            Tables.Stamp(row, c.Org.Key, true);
        }

        private static object AddCover(Ctx c)
        {
            var (p, d, error) = Target(c, c.Id());
            if (error != null) return error;
            if (Save(c, out error) is not StoredFile f) return error;
            if (p != null) { p.CoverUrl = p.OriginalCoverUrl = Url(f); p.RowVersion++; CoverRow(c, p, f); }
            else { d.CoverUrl = d.OriginalCoverUrl = Url(f); d.RowVersion++; }
            return Details(f, true);
        }

        private static object DeleteCover(Ctx c)
        {
            var (p, d, error) = Target(c, c.Id());
            if (error != null) return error;
            if (p != null) { p.CoverUrl = p.OriginalCoverUrl = null; p.RowVersion++; CoverRow(c, p, null); }
            else { d.CoverUrl = d.OriginalCoverUrl = null; d.RowVersion++; }
            return true;
        }

        private static object AddAttachment(Ctx c)
        {
            var (p, d, error) = Target(c, c.Id());
            if (error != null) return error;
            if (Save(c, out error) is not StoredFile f) return error;
            (p?.Attachments ?? d.Attachments).Add(new FileRef { Id = f.Id, FileName = f.Name, Size = f.Data.Length, Url = Url(f) });
            return Details(f, false);
        }

        private static object DeleteAttachments(Ctx c)
        {
            var ids = (c.Body as JArray)?.Select(t => Guid.TryParse(t.ToString(), out var g) ? g : Guid.Empty).ToHashSet() ?? new HashSet<Guid>();
            var removed = 0;
            foreach (var p in Store.Data.Ideas.Concat(Store.Data.Suggestions).Where(p => p.Attachments.Any(a => ids.Contains(a.Id))))
                if (Target(c, p.Id).Item3 == null) removed += p.Attachments.RemoveAll(a => ids.Contains(a.Id));
            foreach (var d in Store.Data.Drafts.Where(d => d.CreatedBy == c.Me.Id)) removed += d.Attachments.RemoveAll(a => ids.Contains(a.Id));
            return removed > 0;
        }

        // A 64x64 PNG of one colour ("#rrggbb").
        public static byte[] Png(string color)
        {
            var rgb = Convert.FromHexString((color ?? "#808080").TrimStart('#').PadRight(6, '0')[..6]);
            const int size = 64;
            var raw = new byte[size * (size * 3 + 1)];
            for (var y = 0; y < size; y++)
                for (var x = 0; x < size; x++) Array.Copy(rgb, 0, raw, y * (size * 3 + 1) + 1 + x * 3, 3);
            using var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            void Chunk(string type, byte[] data)
            {
                var head = Encoding.ASCII.GetBytes(type);
                png.Write(BigEndian((uint)data.Length));
                png.Write(head);
                png.Write(data);
                png.Write(BigEndian(Crc(head.Concat(data).ToArray())));
            }
            Chunk("IHDR", BigEndian((uint)size).Concat(BigEndian((uint)size)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            using (var packed = new MemoryStream())
            {
                using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw);
                Chunk("IDAT", packed.ToArray());
            }
            Chunk("IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        private static uint Crc(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}
