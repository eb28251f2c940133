// Starts the viewer control on the page once it has loaded.
function initializeMobilizer(controlId, modelPath, configuration) {
    var mobilizer = document.getElementById(controlId);
    if (mobilizer) {
        mobilizer.Filename = modelPath;
        mobilizer.CurrentConfiguration = configuration;
    }
}
