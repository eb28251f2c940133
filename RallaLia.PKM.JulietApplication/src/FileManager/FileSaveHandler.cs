/*
 * Declares the callback signature for handlers that receive file save event arguments.
 */
namespace RallaLia.PKM.JulietApplication.FileManager
{
    public delegate void FileSaveHandler(FileSaveEventArgs args);
}
