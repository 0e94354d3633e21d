// Stands in for the IfacesEnumsStructsClasses interop library (the browser control's MSHTML
// document interfaces), which is not served. Only the members the program calls are declared:
// a document that makes style sheets, a script element's text and a style sheet's CSS text.
// The program reaches them by casting WebBrowser.Document.DomDocument / HtmlElement.DomElement;
// a document object that implements these interfaces serves them.

namespace IfacesEnumsStructsClasses
{
    public interface IHTMLDocument2
    {
        IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);
    }

    public interface IHTMLScriptElement
    {
        string text { get; set; }
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }
}
