// Finds the SCORM 1.2 run-time API of the learning management system and reports the lesson.
var scoApi = null;
function scoFindApi(win) {
    var tries = 0;
    while (win && !win.API && win.parent && win.parent != win && tries++ < 10) win = win.parent;
    return win ? win.API : null;
}
function scoInitialize() {
    scoApi = scoFindApi(window) || (window.opener ? scoFindApi(window.opener) : null);
    if (scoApi) { scoApi.LMSInitialize(""); scoApi.LMSSetValue("cmi.core.lesson_status", "completed"); }
}
function scoFinish() {
    if (scoApi) { scoApi.LMSCommit(""); scoApi.LMSFinish(""); }
}
