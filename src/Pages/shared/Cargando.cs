/*
 * Shows a centred circular progress indicator in indeterminate mode with the text Wait inside it.
 * The caller chooses its size through Tamaño. The outer stack lays out and centres the bar, and
 * the inner bar only signals ongoing work because it tracks no value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;
using Radzen.Blazor;

namespace TorneRix.Pages.shared
{
    public class Cargando : ComponentBase
    {
        /// <summary>
        /// A parent that does not set this passes the enum's default value on to the bar.
        /// </summary>
        [Parameter]
        public ProgressBarCircularSize Tamaño { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddComponentParameter(1, "Orientation", Orientation.Horizontal);
            builder.AddComponentParameter(2, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(3, "JustifyContent", JustifyContent.Center);
            builder.AddComponentParameter(4, "Wrap", FlexWrap.Wrap);
            builder.AddComponentParameter(5, "Class", "rz-m-12");
            builder.AddComponentParameter(6, "Gap", "2rem");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<RadzenProgressBarCircular>(8);
                // Must stay true for the Template content below to be drawn inside the circle.
                stack.AddComponentParameter(9, "ShowValue", true);
                stack.AddComponentParameter(10, "Mode", ProgressBarMode.Indeterminate);
                stack.AddComponentParameter(11, "Size", Tamaño);
                stack.AddAttribute(12, "Template", (RenderFragment)(template => template.AddContent(13, "Wait")));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
