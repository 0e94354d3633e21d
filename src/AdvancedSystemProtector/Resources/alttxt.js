// Shows an element's alt text as its tooltip.
function altText(oElement) { if (oElement.alt) { oElement.title = oElement.alt; } }
var aImages = document.getElementsByTagName('img');
for (var i = 0; i < aImages.length; i++) { altText(aImages[i]); }
