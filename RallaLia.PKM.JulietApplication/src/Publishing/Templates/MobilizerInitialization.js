// Opens the published knowledge object in the viewer control of the page: the file, the
// configuration, whether it fits the page and the task to start with (none when empty).
function initializeMobilizer(id, fileName, configuration, autoFit, startTask) {
    var viewer = document.getElementById(id);
    if (!viewer) {
        return;
    }
    try {
        viewer.Filename = decodeURI(fileName);
        viewer.CurrentConfiguration = decodeURIComponent(configuration.replace(/\+/g, ' '));
        viewer.AutoFit = autoFit;
        if (startTask) {
            viewer.StartTask = startTask;
        }
    } catch (e) {
        // The page shows no viewer when the control is not available here.
    }
}
