/*
 * Renders a page at /Usuarios, marked Authorize, that sets the browser title, shows a heading, a
 * line with a click count and a button, and raises the count on each click. The count lives in one
 * field that both the render logic and the click handler use. The tree is built by hand, so each
 * sequence number must stay a fixed literal, distinct and rising in source order, for Blazor's
 * diff to match frames between renders.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace TorneRix.Pages.Sistema
{
    [Authorize]
    [Route("/Usuarios")]
    public class Usuarios : ComponentBase
    {
        /// <summary>
        /// Held on the component instance, so a new instance of the page starts again at zero.
        /// </summary>
        private int currentCount = 0;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Counter")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");

            builder.OpenComponent<RadzenText>(4);
            builder.AddComponentParameter(5, "TextStyle", TextStyle.H3);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(heading => heading.AddContent(7, "Counter")));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\r\n");

            builder.OpenComponent<RadzenText>(9);
            builder.AddComponentParameter(10, "TextStyle", TextStyle.Body1);
            builder.AddComponentParameter(11, "TextAlign", TextAlign.Left);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(count =>
            {
                count.AddContent(13, "Current count: ");
                // Read each time this fragment runs, so a re-render after a click shows the new
                // value.
                count.AddContent(14, currentCount);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(15, "\r\n\r\n\r\n");

            builder.OpenComponent<RadzenButton>(16);
            builder.AddComponentParameter(17, "Text", "Click me");
            // Passing this as receiver makes Blazor re-render this component once IncrementCount
            // returns, which is why the handler needs no StateHasChanged call.
            builder.AddComponentParameter(18, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, IncrementCount));
            builder.CloseComponent();
        }

        private void IncrementCount()
        {
            currentCount++;
        }
    }
}
