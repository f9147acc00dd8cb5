/*
 * A ComboBox that paints its own entries, showing an optional image from a shared ImageList beside
 * each ImageComboxItem's text. Owner drawing is switched on in the constructor, so every item
 * paint goes through OnDrawItem, which reads the item's color, bold flag and image index and puts
 * the image at the left with the text to its right.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VRELauncher
{
	internal class ImageCombox : ComboBox
	{
		private ImageList _imagelist = new ImageList();

		public ImageCombox()
		{
			// OwnerDrawFixed gives all items the same height and leaves their painting to
			// OnDrawItem.
			this.DrawMode = DrawMode.OwnerDrawFixed;
		}
    
		public ImageList Imagelist
		{
			get
			{
				return _imagelist;
			}
			set
			{
				_imagelist = value;
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawFocusRectangle();
			e.DrawBackground();
			StringFormat sf = new StringFormat();
			sf.FormatFlags = StringFormatFlags.NoClip;
 
			// A negative index means no item is being painted, so the control's own Text is drawn
			// instead.
			if (e.Index < 0)
			{
				sf.Alignment = StringAlignment.Near;
				using (SolidBrush brush = new SolidBrush(e.ForeColor))
					e.Graphics.DrawString(this.Text,e.Font, brush,
						new RectangleF(e.Bounds.X,e.Bounds.Y,
										e.Bounds.Width,
										e.Bounds.Height),sf);
 
			}
			else
			{
				// The type test is exact, so subclasses of ImageComboxItem and other objects get
				// only the background.
				if (this.Items[e.Index].GetType() == typeof(ImageComboxItem))
				{
					ImageComboxItem item = (ImageComboxItem)this.Items[e.Index];

					Color foreColor;
					// Transparent works as a marker meaning use the combo's own fore color.
					if (item.ForeColor == Color.FromKnownColor(KnownColor.Transparent)) 
						foreColor = e.ForeColor;
					else 
						foreColor = item.ForeColor;

					Font font = item.Bold?new Font(e.Font,FontStyle.Bold):e.Font;
 
					if (item.IndexOfImage != -1)
					{
						Image image = Imagelist.Images[item.IndexOfImage];
						// The image is scaled to a square one pixel shorter than the row, e.g.
						// 15x15 for a 16-pixel row, and the text starts after it plus the 1-pixel
						// margin x.
						Bitmap bitmap = new Bitmap(image,e.Bounds.Height -1,e.Bounds.Height - 1);
      
						int width = bitmap.Width;
						int height = bitmap.Height;

						int x = 1;
		
						sf.Alignment = StringAlignment.Near;

						using (SolidBrush brush = new SolidBrush(foreColor))
							e.Graphics.DrawString(item.Text,font ,brush,
								new RectangleF(e.Bounds.X+width+x,e.Bounds.Y,e.Bounds.Width - width - x,e.Bounds.Height),sf);
          
						e.Graphics.DrawImage(bitmap, new Rectangle(e.Bounds.X+x,e.Bounds.Y,width,height));
						bitmap.Dispose();
					}
					else
					{
						sf.Alignment = StringAlignment.Near;
						using (SolidBrush brush = new SolidBrush(foreColor))
							e.Graphics.DrawString(item.Text,font ,brush,
								new RectangleF(e.Bounds.X,e.Bounds.Y,
								e.Bounds.Width,e.Bounds.Height),sf);
					}
					// Only the bold font was made for this draw.
					if (item.Bold)
						font.Dispose();
				}
 
    
 
			}
			base.OnDrawItem (e);
		}
 
	}
 
}
