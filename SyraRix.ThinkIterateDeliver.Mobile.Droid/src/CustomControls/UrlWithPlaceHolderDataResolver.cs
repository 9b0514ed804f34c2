/*
 * An FFImageLoading URL resolver that maps one sentinel identifier to a bundled image.
 * "<processing>" loads the compiled resource "placeholder", and every other identifier resolves as
 * an ordinary URL.
 */
using Android.App;
using Android.Content;
using FFImageLoading.DataResolvers;
using FFImageLoading.Work;
using System.Threading;
using System.Threading.Tasks;
using TaskParameter = FFImageLoading.Work.TaskParameter;


namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class UrlWithPlaceHolderDataResolver : UrlDataResolver
    {
        private IDataResolver _compiledResourceDataResolver;

        protected Context Context => new ContextWrapper(Android.App.Application.Context);

        public UrlWithPlaceHolderDataResolver(FFImageLoading.Config.Configuration configuration) : base(configuration)
        {
            // One resource resolver is created per instance and reused for every sentinel request.
            _compiledResourceDataResolver = new ResourceDataResolver();
        }

        public override Task<DataResolverResult> Resolve(string identifier, TaskParameter parameters,
            CancellationToken token)
        {
            // An exact, case-sensitive string match. Any other value, including null, goes to the
            // base URL resolver.
            if (identifier == "<processing>")
            {
                return _compiledResourceDataResolver.Resolve("placeholder", parameters, token);
            }
            else
            {
                return base.Resolve(identifier, parameters, token);
            }
        }
    }
}
