/*
 * Renders a fixed under-construction notice: the img/community.svg image above a heading, centred
 * in a vertical stack. It takes no parameters and holds no state, so every render gives the same
 * output.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;
using Radzen.Blazor;

namespace TorneRix.Pages.shared
{
    public class EnContruccion : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddComponentParameter(1, "AlignItems", AlignItems.Center);
            // Radzen utility classes that centre the stack horizontally and add vertical margin
            // around it.
            builder.AddComponentParameter(2, "Class", "rz-mx-auto rz-my-12");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<RadzenImage>(4);
                stack.AddComponentParameter(5, "Path", "img/community.svg");
                stack.AddComponentParameter(6, "Style", "width: 30rem;");
                stack.AddComponentParameter(7, "AlternateText", "community");
                stack.CloseComponent();
                stack.AddMarkupContent(8, "\r\n    ");
                stack.OpenComponent<RadzenText>(9);
                stack.AddComponentParameter(10, "TextStyle", TextStyle.H3);
                // Added as raw markup rather than escaped text, so markup characters in this
                // string would be rendered as HTML.
                stack.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(12, "En Construcción!")));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
