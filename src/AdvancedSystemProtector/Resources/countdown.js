// Counts nSeconds down to 0 in the element with id sId, then calls fDone (if given).
function countdown(sId, nSeconds, fDone) {
    var oElement = document.getElementById(sId);
    if (oElement) { oElement.innerText = nSeconds; }
    if (nSeconds > 0) { setTimeout(function () { countdown(sId, nSeconds - 1, fDone); }, 1000); }
    else if (fDone) { fDone(); }
}
