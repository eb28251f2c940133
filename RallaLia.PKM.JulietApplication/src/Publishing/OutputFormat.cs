/*
 * Lists the two formats that content can be published to: HTML and SCORM.
 */
namespace RallaLia.PKM.JulietApplication.Publishing
{
    public enum OutputFormat
    {
        HTML,

        SCORM
    }
}
