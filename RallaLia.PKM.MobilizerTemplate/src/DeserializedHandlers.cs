/*
 * Declares delegate signatures that each take one template element object and return nothing;
 * Color and Metadata are types nested inside Template, the others are namespace-level types.
 */
namespace RallaLia.PKM.MobilizerTemplate
{
	public delegate void ActiveModeDeserializedHandler(ActiveMode activeMode);
	public delegate void AutoScaleDeserializedHandler(AutoScale autoScale);
	public delegate void ColorDeserializedHandler(Template.Color color);
	public delegate void MetadataDeserializedHandler(Template.Metadata metadata);
	public delegate void ModeDeserializedHandler(Mode mode);
	public delegate void NonTogglableToolButtonGroupDeserializedHandler(NonTogglableToolButtonGroup nonTogglableToolButtonGroup);
	public delegate void PanelDeserializedHandler(Panel panel);
	public delegate void TemplateDeserializedHandler(Template template);
}
