// Finds the SCORM 2004 run-time API of the learning management system and reports the lesson.
var scoApi = null;
function scoFindApi(win) {
    var tries = 0;
    while (win && !win.API_1484_11 && win.parent && win.parent != win && tries++ < 10) win = win.parent;
    return win ? win.API_1484_11 : null;
}
function scoInitialize() {
    scoApi = scoFindApi(window) || (window.opener ? scoFindApi(window.opener) : null);
    if (scoApi) { scoApi.Initialize(""); scoApi.SetValue("cmi.completion_status", "completed"); }
}
function scoFinish() {
    if (scoApi) { scoApi.Commit(""); scoApi.Terminate(""); }
}
