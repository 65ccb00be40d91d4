// Stand-in for mshtml (Microsoft.mshtml, the interop of Internet Explorer's HTML engine), which the program uses only to
// parse a page and edit its DOM. The documents here are parsed by AngleSharp; a live browser's document can't exist here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using AngleSharp.Text;

namespace mshtml
{
    public interface IHTMLDocument
    {
    }

    public interface IHTMLDocument2 : IHTMLDocument
    {
        IHTMLElementCollection all { get; }
        IHTMLElement body { get; }
        string charset { get; }
        void write(params object[] psarray);
        void close();
        bool execCommand(string cmdID, bool showUI, object value);
    }

    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
    }

    public interface IHTMLDocument5
    {
        string compatMode { get; }
    }

    public interface DispHTMLDocument
    {
        IHTMLElement documentElement { get; }
    }

    public interface IHTMLElement
    {
        string outerHTML { get; }
        IHTMLElement parentElement { get; }
        object document { get; }
        IHTMLStyle style { get; }
        object getAttribute(string strAttributeName, int lFlags);
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags);
    }

    public interface IHTMLDOMNode
    {
        IHTMLDOMNode removeNode(bool fDeep);
    }

    public interface IHTMLElementCollection : IEnumerable
    {
        int length { get; }
        object tags(object tagName);
    }

    public interface IHTMLStyle
    {
        object width { set; }
        string margin { set; }
        string padding { set; }
        object fontSize { set; }
        string fontFamily { set; }
        string borderStyle { set; }
        string borderColor { set; }
        string borderWidth { set; }
        string cssText { get; set; }
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    /// <summary>A document filled by write(); it starts empty, with html, head and body, as a written page does.</summary>
    public class HTMLDocument : IHTMLDocument2, IHTMLDocument3, IHTMLDocument5, DispHTMLDocument
    {
        private readonly StringBuilder _written = new StringBuilder();
        private IDocument _doc = new HtmlParser().ParseDocument("");

        public IHTMLElementCollection all
        {
            // Each read copies the elements into a new list, so the collection does not follow
            // later changes to the document. IE's all collection is live and reflects later
            // insertions and removals.
            get { return new HTMLElementCollection(_doc.All, this); }
        }

        public IHTMLElement body
        {
            get { return HTMLGenericElementClass.Wrap(_doc.Body, this); }
        }

        public IHTMLElement documentElement
        {
            get { return HTMLGenericElementClass.Wrap(_doc.DocumentElement, this); }
        }

        /// <summary>The charset the page's meta tag names, else the parser's.</summary>
        public string charset
        {
            get
            {
                foreach (IHtmlMetaElement meta in _doc.QuerySelectorAll("meta"))
                {
                    Encoding encoding = meta.Charset == null ? TextEncoding.Parse(meta.Content ?? "")
                        : TextEncoding.IsSupported(meta.Charset) ? TextEncoding.Resolve(meta.Charset) : null;
                    if (encoding != null)
                    {
                        return encoding.WebName;
                    }
                }
                return _doc.CharacterSet;
            }
        }

        public string compatMode
        {
            get { return _doc.CompatMode; }
        }

        public void write(params object[] psarray)
        {
            foreach (object text in psarray)
            {
                _written.Append(Convert.ToString(text, CultureInfo.InvariantCulture));
            }
            _doc = new HtmlParser().ParseDocument(_written.ToString());
        }

        /// <summary>Ends the written stream: a later write starts a new page.</summary>
        public void close()
        {
            _written.Length = 0;
        }

        /// <summary>A parsed document has no selection for an editing command to act on.</summary>
        public bool execCommand(string cmdID, bool showUI, object value)
        {
            // This always answers false and leaves the document unchanged. IE's execCommand
            // carries out editing commands such as Bold or Delete on the current selection and
            // returns whether it did.
            return false;
        }
    }

    public class HTMLDocumentClass : HTMLDocument
    {
    }

    /// <summary>An element of a document; style and anchor elements get their own classes.</summary>
    public class HTMLGenericElementClass : IHTMLElement, IHTMLDOMNode
    {
        protected readonly IElement Element;
        private readonly HTMLDocument _owner;

        internal HTMLGenericElementClass(IElement element, HTMLDocument owner)
        {
            Element = element;
            _owner = owner;
        }

        internal static IHTMLElement Wrap(IElement element, HTMLDocument owner)
        {
            if (element == null)
            {
                return null;
            }
            switch (element.LocalName)
            {
                case "style":
                    return new HTMLStyleElementClass(element, owner);
                case "a":
                    return new HTMLAnchorElementClass(element, owner);
                default:
                    return new HTMLGenericElementClass(element, owner);
            }
        }

        public string outerHTML
        {
            get { return Element.OuterHtml; }
        }

        public IHTMLElement parentElement
        {
            get { return Wrap(Element.ParentElement, _owner); }
        }

        public object document
        {
            get { return _owner; }
        }

        public IHTMLStyle style
        {
            get { return new InlineStyle(Element); }
        }

        /// <summary>An absent attribute answers DBNull.Value (VT_NULL), as IE does.</summary>
        public object getAttribute(string strAttributeName, int lFlags)
        {
            // lFlags is ignored here. In IE the flags choose case-sensitive matching and the form
            // of the returned value, such as a string or a full URL.
            string value = Element.GetAttribute(strAttributeName);
            return value == null ? (object)DBNull.Value : value;
        }

        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags)
        {
            // lFlags is ignored, and the value is stored as its invariant string. In IE a flag of
            // 1 makes the attribute name case-sensitive.
            Element.SetAttribute(strAttributeName, Convert.ToString(AttributeValue, CultureInfo.InvariantCulture));
        }

        public IHTMLDOMNode removeNode(bool fDeep)
        {
            if (!fDeep)
            {
                while (Element.FirstChild != null)
                {
                    Element.Parent.InsertBefore(Element.FirstChild, Element);
                }
            }
            Element.Remove();
            return this;
        }
    }

    public class HTMLStyleElementClass : HTMLGenericElementClass, IHTMLStyleSheet
    {
        internal HTMLStyleElementClass(IElement element, HTMLDocument owner)
            : base(element, owner)
        {
        }

        public IHTMLStyleSheet styleSheet
        {
            get { return this; }
        }

        string IHTMLStyleSheet.cssText
        {
            get { return Element.TextContent; }
            set { Element.TextContent = value; }
        }
    }

    public class HTMLAnchorElementClass : HTMLGenericElementClass
    {
        internal HTMLAnchorElementClass(IElement element, HTMLDocument owner)
            : base(element, owner)
        {
        }
    }

    /// <summary>A snapshot of elements, so that nodes can be removed while it is enumerated; tag names match in any case.</summary>
    internal class HTMLElementCollection : IHTMLElementCollection
    {
        private readonly List<IElement> _elements;
        private readonly HTMLDocument _owner;

        internal HTMLElementCollection(IEnumerable<IElement> elements, HTMLDocument owner)
        {
            _elements = new List<IElement>(elements);
            _owner = owner;
        }

        public int length
        {
            get { return _elements.Count; }
        }

        public object tags(object tagName)
        {
            string name = Convert.ToString(tagName, CultureInfo.InvariantCulture);
            return new HTMLElementCollection(_elements.FindAll(e => string.Equals(e.LocalName, name, StringComparison.OrdinalIgnoreCase)), _owner);
        }

        public IEnumerator GetEnumerator()
        {
            foreach (IElement element in _elements)
            {
                yield return HTMLGenericElementClass.Wrap(element, _owner);
            }
        }
    }

    /// <summary>An element's style attribute, one declaration per property.</summary>
    internal class InlineStyle : IHTMLStyle
    {
        private readonly IElement _element;

        internal InlineStyle(IElement element)
        {
            _element = element;
        }

        public object width { set { Set("width", value); } }
        public string margin { set { Set("margin", value); } }
        public string padding { set { Set("padding", value); } }
        public object fontSize { set { Set("font-size", value); } }
        public string fontFamily { set { Set("font-family", value); } }
        public string borderStyle { set { Set("border-style", value); } }
        public string borderColor { set { Set("border-color", value); } }
        public string borderWidth { set { Set("border-width", value); } }

        public string cssText
        {
            get { return _element.GetAttribute("style") ?? ""; }
            set { _element.SetAttribute("style", value); }
        }

        private void Set(string property, object value)
        {
            List<string> declarations = new List<string>();
            foreach (string declaration in cssText.Split(';'))
            {
                string name = declaration.Split(':')[0].Trim();
                if (name.Length > 0 && !name.Equals(property, StringComparison.OrdinalIgnoreCase))
                {
                    declarations.Add(declaration.Trim());
                }
            }
            declarations.Add(property + ": " + Convert.ToString(value, CultureInfo.InvariantCulture));
            cssText = string.Join("; ", declarations);
        }
    }
}
