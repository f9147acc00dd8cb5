/*
 * Carries the text, image index, bold flag, colour and optional tag of one entry in an image combo
 * box. The object's displayed string comes from ToString, which prefers the tag over Text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VRELauncher
{
    class ImageComboxItem
    {
        private bool _bold;

        /// <summary>
        /// Transparent is the default when no constructor supplies a colour.
        /// </summary>
        private Color _foreColor = Color.FromKnownColor(KnownColor.Transparent);

        /// <summary>
        /// Stays -1 when the item is built without an image index.
        /// </summary>
        private int _indexOfImage = -1;
        
        private object _tag;

        private string _text = string.Empty;

        public ImageComboxItem() { }
        public ImageComboxItem(string text) { _text = text; }
        public ImageComboxItem(int imageIndex, string text) { _indexOfImage = imageIndex; _text = text; }
        public ImageComboxItem(int imageIndex, string text, bool bold) { _indexOfImage = imageIndex; _text = text; _bold = bold; }

        public ImageComboxItem(int imageIndex, string text, bool bold, Color foreColor)
        {
            _indexOfImage = imageIndex;
            _text = text;
            _bold = bold;
            _foreColor = foreColor;
        }

        public ImageComboxItem(int imageindex, string text, bool bold, Color foreColor, object tag)
        {
            _indexOfImage = imageindex;
            _text = text;
            _bold = bold;
            _foreColor = foreColor;
            _tag = tag;
        }

        /// <summary>
        /// Text is copied from the tag once here, so later changes to the tag do not update Text; a
        /// null tag makes tag.ToString() throw a NullReferenceException.
        /// </summary>
        public ImageComboxItem(object tag) { _tag = tag; _text = tag.ToString(); }
        public Color ForeColor { get { return _foreColor; } set { _foreColor = value; } }
        public bool Bold { get { return _bold; } set { _bold = value; } }
        public int IndexOfImage { get { return _indexOfImage; } set { _indexOfImage = value; } }
        public object Tag { get { return _tag; } set { _tag = value; } }
        public string Text { get { return _text; } set { _text = value; } }

        /// <summary>
        /// An item built with text "A" and tag 5 shows as "5"; only when the tag is null is Text
        /// returned.
        /// </summary>
        public override string ToString()
        {
            if (_tag != null)
            {
                return _tag.ToString();
            }
            return Text;
        }
    }
}
