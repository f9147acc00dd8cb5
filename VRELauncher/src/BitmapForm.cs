/*
 * Cuts a form or panel into the non-rectangular shape of a bitmap by turning every pixel that
 * differs from the bitmap's top-left colour into a clip region. CreateControlRegion resizes the
 * control to the bitmap, sets the bitmap as its background and assigns the region built by
 * CalculateControlGraphicsPath. For forms it also records heights in static fields, which the
 * getters read afterwards, so they reflect only the most recent call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VRELauncher
{
    class BitmapForm
    {
        /// <summary>
        /// Static and shared by every caller, yet the instance constructor resets them to zero, so
        /// creating a BitmapForm discards heights recorded by an earlier CreateControlRegion call.
        /// </summary>
        private static int _borderHeight;
        private static int _FormUpHeight;
        private static int _initFormHeight;
        
        public BitmapForm() 
        {
            _borderHeight = 0;
            _FormUpHeight = 0;
            _initFormHeight = 0;
        }

        public static void CreateControlRegion(Control control, Bitmap bitmap)
        {
            if (control == null || bitmap == null) 
            {
                return;
            }
            // Taken before the resize, so it holds the control's height as it was first passed in;
            // this is set for panels as well as forms.
            _initFormHeight = control.Height;
            control.Width = bitmap.Width;
            control.Height = bitmap.Height;
            if (control is Form)
            {
                Form parent = (Form)control;
                parent.Width += 10;

                // The border is removed before the heights are read, so the two values below
                // describe the borderless form.
                parent.FormBorderStyle = FormBorderStyle.None;
                parent.BackgroundImage = bitmap;

                // Difference between the bitmap height and the form height at this moment; zero
                // when the form matches the bitmap exactly.
                _borderHeight = bitmap.Height - parent.Size.Height;
                _FormUpHeight = parent.Size.Height;
                
                using (GraphicsPath graphicsPath = CalculateControlGraphicsPath(bitmap))
                {
                    parent.Region = new Region(graphicsPath);
                }
            }
            else if (control is Panel)
            {
                Panel panel = (Panel)control;
                panel.BackgroundImage = bitmap;
                using (GraphicsPath graphicsPath = CalculateControlGraphicsPath(bitmap))
                {
                    panel.Region = new Region(graphicsPath);
                }
            }
        }
        
        public static int GetBorderHeight() { return _borderHeight; }
        public static int GetFormUpHeight() { return _FormUpHeight; }
        public static int GetInitformHeight() { return _initFormHeight; }

        //Builds a path covering every pixel whose colour differs from the top-left pixel
        private static GraphicsPath CalculateControlGraphicsPath(Bitmap bitmap)
        {
            GraphicsPath path = new GraphicsPath();
            Color background = bitmap.GetPixel(0, 0);
            int x = 0;
            // Scans each row left to right and adds one 1-pixel-high rectangle per run of
            // non-background pixels.
            for (int y = 0; y < bitmap.Height; y++)
            {
                x = 0;
                for (int i = 0; i < bitmap.Width; i++)
                {
                    if (bitmap.GetPixel(i, y) != background)
                    {
                        x = i;
                        int i2 = i;
                        while (i2 < bitmap.Width)
                        {
                            if (bitmap.GetPixel(i2, y) == background)
                            {
                                break;
                            }
                            i2++;
                        }
                        path.AddRectangle(new Rectangle(x, y, i2 - x, 1));
                        // With width 5 and row B X X B X, the run at 1 ends at i2 = 3, giving (1,
                        // y, 2, 1); the loop's i++ then skips pixel 3, which is known background,
                        // and the run at 4 gives (4, y, 1, 1).
                        i = i2;
                    }
                }
            }
            return path;
        }
    }
}
