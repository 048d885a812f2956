/*
 * Page at route /Bodega that renders only the static heading Bodegas, with no data loading,
 * parameters or authorization attribute of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;

namespace TorneRix.Pages.Bodega
{
    [Route("/Bodega")]
    public class Bodegas : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>Bodegas</h3>");
        }
    }
}
