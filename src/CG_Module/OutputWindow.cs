/*
 * Draws a grid of thickness values as an oblique stack of parallelogram tiles, with each cell
 * raised in proportion to its value and colored through a selectable colormap, plus a labelled
 * color legend on the right. calThick turns raw per-cell sample indices into thicknesses and keeps
 * them in thick, which the scroll handlers redraw with the colormap last stored in save_cmap.
 * scale255 sets the shared max field that the legend labels later read, so normalization must
 * happen before the legend is drawn. Each draw renders into a new bitmap that becomes the
 * PictureBox image, and the previous bitmap is disposed afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace CG_Module {
	public class OutputWindow:System.Windows.Forms.UserControl {

		//colormap definition
		public const int COLORMAP_DEFAULT=0;
		/// <summary>
		/// calColor accepts only these four values and throws for any other.
		/// </summary>
		public const int COLORMAP_GRAY=1;
		public const int COLORMAP_JET=2;
		public const int COLORMAP_INVERTJET=3;

		//Variable for draw bmp
		private int save_cmap;
	
		private System.Windows.Forms.PictureBox optWorkSpace;
		/// <summary>
		/// Scroll offset is (value-50)*totalSize/100, so at 1000 each scroll step moves the chart
		/// 10 pixels and the designer value 50 gives no offset.
		/// </summary>
		private int totalSizeX=1000;
		private int totalSizeY=1000;
		/// <summary>
		/// Replaced on every DrawChart call and shown through optWorkSpace.Image; the old bitmap is
		/// disposed only after the new one is in place.
		/// </summary>
		private Bitmap _backbuffer;
		private HScrollBar hsb;
		private VScrollBar vsb;

		/// <summary>
		/// Largest input value from the last scale255 call (1 if that was 0); the legend labels
		/// multiply by it.
		/// </summary>
		private double max;
		/// <summary>
		/// Last result of calThick; null until then, and the scroll handlers redraw only when it is
		/// set.
		/// </summary>
		private double [,] thick;
		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components=null;

		public OutputWindow() {
			// 이 호출은 디자이너에 필요합니다.
			InitializeComponent();
		}

		/// <summary>
		/// 사용중인 리소스를 모두 정리합니다.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form 디자이너 생성 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent() {
			this.optWorkSpace = new System.Windows.Forms.PictureBox();
			this.hsb = new System.Windows.Forms.HScrollBar();
			this.vsb = new System.Windows.Forms.VScrollBar();
			this.SuspendLayout();
			// 
			// optWorkSpace
			// 
			this.optWorkSpace.Location = new System.Drawing.Point(0, 0);
			this.optWorkSpace.Name = "optWorkSpace";
			this.optWorkSpace.Size = new System.Drawing.Size(560, 320);
			this.optWorkSpace.TabIndex = 0;
			this.optWorkSpace.TabStop = false;
			// 
			// hsb
			// 
			this.hsb.Location = new System.Drawing.Point(0, 320);
			this.hsb.Name = "hsb";
			this.hsb.Size = new System.Drawing.Size(560, 16);
			this.hsb.TabIndex = 1;
			this.hsb.Value = 50;
			this.hsb.ValueChanged += new System.EventHandler(this.hsb_ValueChanged);
			this.hsb.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hsb_Scroll);
			// 
			// vsb
			// 
			this.vsb.Location = new System.Drawing.Point(560, 0);
			this.vsb.Name = "vsb";
			this.vsb.Size = new System.Drawing.Size(16, 320);
			this.vsb.TabIndex = 2;
			this.vsb.Value = 50;
			this.vsb.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vsb_Scroll);
			// 
			// OutputWindow
			// 
			this.Controls.Add(this.vsb);
			this.Controls.Add(this.hsb);
			this.Controls.Add(this.optWorkSpace);
			this.Name = "OutputWindow";
			this.Size = new System.Drawing.Size(576, 336);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Needs at least one element because the maximum search starts from val[0,0]; for example
		/// with max 2.0 a value of 0.5 maps to (int)63.75 = 63.
		/// </summary>
		int [,] scale255(double[,] val)
		{		
			int [,] val_out=new int[val.GetLength(0),val.GetLength(1)];
			max=val[0,0];
			for (int i=0;i<val.GetLength(0);i++)
			{
				for (int j=0;j<val.GetLength(1);j++)
				{
					if (val[i,j]>max)
					{
						max=val[i,j];
					}
				}
			}
			// A zero maximum becomes 1 so the division below cannot divide by zero.
			if (max==0)
			{
				max=1;
			}
			for (int i=0;i<val.GetLength(0);i++)
			{
				for (int j=0;j<val.GetLength(1);j++)
				{
					val_out[i,j]=(int)( val[i,j]/max*255.0 );
				}
			}
			return val_out;
		}
		/// <summary>
		/// Gives the text color for labels so they contrast with the background, e.g. black gives
		/// white.
		/// </summary>
		private System.Drawing.Color invColor(System.Drawing.Color c)
		{
			return Color.FromArgb(255-c.R,255-c.G,255-c.B);
		}
		/// <summary>
		/// val must stay within 0..255 because Color.FromArgb rejects channels outside that range;
		/// e.g. default map 64 gives (128,0,126) and 200 gives (111,144,0).
		/// </summary>
		private System.Drawing.Color calColor(int val,int colorMap)
		{
			int r,g,b;
			if (colorMap==COLORMAP_DEFAULT)
			{
				if (val<128)
				{
					r=val*2;
					g=0;
					b=(127-val)*2;
				}
				else
				{
					r=255-(val-128)*2;
					g=(val-128)*2;
					b=0;
				}
			}
			else if (colorMap==COLORMAP_GRAY)
			{
				r=val;
				g=val;
				b=val;
			}
			else if (colorMap==COLORMAP_JET || colorMap==COLORMAP_INVERTJET)
			{
				// Reversed so high inputs take the dark-blue end: 255 becomes 0, giving b=127,
				// while 0 becomes 255, giving dark red (128,0,0); segment edges are 32, 96, 160
				// and 224.
				val=255-val;

				if (val<32)
				{
					r=0;
					g=0;
					b=(int)(val/31.0*127.0+127.0);
				}
				else if (val<96)
				{
					r=0;
					g=(int)((val-32.0) /63.0*255.0);
					b=255;
				}
				else if (val<160)
				{
					r=(int)((val-96.0)/63.0*255.0);
					g=255;
					b=255-(int)((val-96.0)/63.0*255.0);
				}
				else if (val<224)
				{
					r=255;
					g=255-(int)((val-160.0)/63.0*255.0);
					b=0;
				}
				else
				{
					r=255-(int)((val-224.0)/31.0*127.0);
					g=0;
					b=0;
				}
				// Invert-jet is the jet color with each channel complemented.
				if (colorMap==COLORMAP_INVERTJET)
				{
					r=255-r;   
					g=255-g;
					b=255-b;
				}
			}
			else
			{
				throw new Exception("Invalid Colormap");
			}
			return Color.FromArgb(r,g,b);		
		}
		/// <summary>
		/// Paints to the PictureBox surface and to a new back buffer at the same time, then
		/// releases both Graphics objects and the previous buffer.
		/// </summary>
		public void DrawChart(Color bg,int cmap,double[,] val)
		{
			Graphics objGraphics=optWorkSpace.CreateGraphics();
			Bitmap lastBuffer=_backbuffer;
			_backbuffer = new Bitmap(this.optWorkSpace.Size.Width, this.optWorkSpace.Size.Height);
			Graphics objGraphicsBitmap = Graphics.FromImage(_backbuffer);

			DrawChart(ref objGraphics,ref objGraphicsBitmap,bg,cmap,val);			
			
			objGraphics.Dispose();
			objGraphicsBitmap.Dispose();
			if (lastBuffer!=null)
			{
				lastBuffer.Dispose();
			}
			this.Cursor=Cursors.Default;
		}
		/// <summary>
		/// Draws only into the back buffer; pt picks a cell as (row number, column number), both
		/// 1-based, with (-1,-1) meaning none, and top chooses how that cell is marked.
		/// </summary>
		public void DrawChart(Color bg,int cmap,double[,] val,Point pt,bool top)
		//faster refresh
		{
			Bitmap lastBuffer=_backbuffer;
			_backbuffer = new Bitmap(this.optWorkSpace.Size.Width, this.optWorkSpace.Size.Height);
			{
				Graphics objGraphicsBitmap = Graphics.FromImage(_backbuffer);
				DrawChart_Buffer(ref objGraphicsBitmap,bg,cmap,val,pt,top);
				objGraphicsBitmap.Dispose();
			}
			if (lastBuffer!=null)
			{
				lastBuffer.Dispose();
			}
		}
		private void DrawChart(ref Graphics objGraphics,ref Graphics objGraphicsBitmap,Color bg,int cmap,double[,] val)
		{
			save_cmap=cmap; //cmap 保存 ..
			objGraphics.Clear(bg);
			objGraphicsBitmap.Clear(bg);
					
			int i,j,k;
			int size;
			int x,y;
			
			int val_i;
			SolidBrush f;

			val_i=0;
			int[,] val255=scale255(val);

			size=val255.GetLength(0);
			int rows=val255.GetLength(1);

			// A column takes about 18 pixels (13 step plus 5 skew), so this centres the grid; e.g.
			// width 576 and 20 columns give 78, and hsb at 60 subtracts 100 more, giving x = -22.
			x=(this.Size.Width-18*size)/2-30-(int)( (hsb.Value-50) * totalSizeX/100.0 );
			y=(this.Size.Height-10*rows)/2-(int)( (vsb.Value-50) * totalSizeY/100.0 );
			
			// Rows are 1-based; each row shifts 5 px right and 10 px down, which produces the
			// oblique view.
			for (j=1;j<=rows;j++)
			{
				// Only the array shape matters; every coordinate is overwritten before the first
				// fill.
				Point [] points ={new Point(20, 20),new Point(40, 20),new Point(45, 30),new Point(25, 30)};
				objGraphics.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				objGraphicsBitmap.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				// i advances 13 pixels per column, so i/13 recovers the column index.
				for (i=0;i<size*13;i+=13)
				{
					points[0].X=x + i + j*5; 
					points[1].X=x + 10 + i + j*5;
					points[2].X=x +13 + i + j*5;
					points[3].X=x + 3 + i + j*5;
					points[0].Y=y + 10*j;
					points[1].Y=y + 10*j;
					points[2].Y=y + 5 + 10*j;
					points[3].Y=y + 5 + 10*j;


					val_i=val255[i/13,j-1];
					f = new SolidBrush(calColor(val_i,cmap));
			
					// Height in one-pixel layers from 0 to 50, e.g. 255 gives 50 and 127 gives 24;
					// the minimum of 1 keeps zero cells visible as a flat tile.
					val_i=(int)( (val_i/255.0)*50 );
					if (val_i==0)
					{
						val_i=1;
					}

					// Each layer redraws the tile one pixel higher; lower layers use a 50% hatch
					// and only the last is solid, which forms the top face.
					for (k=0;k<val_i;k++)
					{
	
						// Row numbers go left of the first column and column numbers below the
						// last row, each drawn once at layer 0.
						if (k==0 && i==0 )
						{
							objGraphics.DrawString(Convert.ToString(j),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),points[0].X-15,points[0].Y-2);
							objGraphicsBitmap.DrawString(Convert.ToString(j),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),points[0].X-15,points[0].Y-2);

						}
						if (k==0 && j==rows)
						{
							objGraphics.DrawString(Convert.ToString(i/13+1),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),points[0].X+4,points[0].Y+10);
							objGraphicsBitmap.DrawString(Convert.ToString(i/13+1),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),points[0].X+4,points[0].Y+10);
						}


						if (k==val_i-1)
						{
							objGraphics.FillPolygon(f,points);
							objGraphicsBitmap.FillPolygon(f,points);
						}
						else
						{	
							objGraphics.FillPolygon(new HatchBrush(	HatchStyle.Percent50,f.Color),points);
							objGraphicsBitmap.FillPolygon(new HatchBrush(HatchStyle.Percent50,f.Color),points);

						}
						for (int pi=0;pi<points.Length;pi++)
						{
							points[pi].Y-=1;
						}
					}
				}
			}
			// Blanks the right 85 pixels for the legend, covering any tiles that reached into that
			// strip.
			objGraphicsBitmap.FillRectangle(new SolidBrush(bg),this.Size.Width-85,0,this.Size.Width,Size.Height);
			objGraphics.FillRectangle(new SolidBrush(bg),this.Size.Width-85,0,this.Size.Width,Size.Height);

			// The colormap as 256 one-pixel lines, index i at y = 20+i.
			for (i=0;i<256;i++)
			{
				objGraphics.DrawLine(new Pen(new SolidBrush(calColor(i,cmap)),1f),this.Size.Width-45,20+i,this.Size.Width-55,20+i);
				objGraphicsBitmap.DrawLine(new Pen(new SolidBrush(calColor(i,cmap)),1f),this.Size.Width-45,20+i,this.Size.Width-55,20+i);
			}
			// Nine labels every 32 steps, value i/256*max*100; e.g. max 0.05 puts 2.500 at i=128.
			for (i=0;i<=256;i+=32) 
			{
				double magni=((double)i/256)*max*100;
				objGraphics.DrawString(magni.ToString("###0.000"),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-40,17+i);
				objGraphicsBitmap.DrawString(magni.ToString("###0.000"),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-40,17+i);
			}
			
			objGraphics.DrawString("cm",new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-55,281);
			objGraphicsBitmap.DrawString("cm",new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-55,281);
			objGraphics.DrawString("Thickness scale",new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-75,5);
			objGraphicsBitmap.DrawString("Thickness scale",new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-75,5);


			// Keeping the buffer as the PictureBox image lets the chart survive repaints that
			// would erase the direct drawing.
			optWorkSpace.Image=_backbuffer;
		}

		/// <summary>
		/// Same layout as the two-surface DrawChart, but drawn only to the bitmap and able to mark
		/// the cell chosen by pt.
		/// </summary>
		private void DrawChart_Buffer(ref Graphics objGraphicsBitmap,Color bg,int cmap,double[,] val,Point pt,bool top)
		{
			save_cmap=cmap; //cmap 保存 ..

			objGraphicsBitmap.Clear(bg);
					
			int i,j,k;
			int size;
			int x,y;
			
			int val_i;
			SolidBrush f;

			val_i=0;
			int[,] val255=scale255(val);

			size=val255.GetLength(0);
			int rows=val255.GetLength(1);

			x=(this.Size.Width-18*size)/2-30-(int)( (hsb.Value-50) * totalSizeX/100.0 );
			y=(this.Size.Height-10*rows)/2-(int)( (vsb.Value-50) * totalSizeY/100.0 );
			
			for (j=1;j<=rows;j++)
			{
				Point [] points ={new Point(20, 20),new Point(40, 20),new Point(45, 30),new Point(25, 30)};
				objGraphicsBitmap.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				for (i=0;i<size*13;i+=13)
				{
					points[0].X=x + i + j*5; 
					points[1].X=x + 10 + i + j*5;
					points[2].X=x +13 + i + j*5;
					points[3].X=x + 3 + i + j*5;
					points[0].Y=y + 10*j;
					points[1].Y=y + 10*j;
					points[2].Y=y + 5 + 10*j;
					points[3].Y=y + 5 + 10*j;

					val_i=val255[i/13,j-1];
					f = new SolidBrush(calColor(val_i,cmap));
					val_i=(int)( (val_i/255.0)*50 );
					//test color
					if (pt.X==j && pt.Y==i/13+1 && (pt.X>=0 && pt.Y>=0) && !top)
					{
						f=new SolidBrush(invColor(f.Color));
					}
					if (val_i==0)
					{
						val_i=1;
					}
					for (k=0;k<val_i;k++)
					{
	
						if (k==0 && i==0 )
						{
							objGraphicsBitmap.DrawString(Convert.ToString(j),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),points[0].X-15,points[0].Y-2);
						}
						if (k==0 && j==rows)
						{
							objGraphicsBitmap.DrawString(Convert.ToString(i/13+1),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),points[0].X+4,points[0].Y+10);
						}


						if (k==val_i-1)
						{
							objGraphicsBitmap.FillPolygon(f,points);
							// With top, the chosen cell gets an inverted X across its top face
							// instead.
							if (pt.X==j && pt.Y==i/13+1 && (pt.X>=0 && pt.Y>=0))
							{
								if (top) {
									objGraphicsBitmap.DrawLine(new Pen(new SolidBrush(invColor(f.Color)),2f),points[0],points[2]);
									objGraphicsBitmap.DrawLine(new Pen(new SolidBrush(invColor(f.Color)),2f),points[1],points[3]);
								}
							}
						}
						else
						{	
							objGraphicsBitmap.FillPolygon(new HatchBrush(HatchStyle.Percent50,f.Color),points);
						}
						for (int pi=0;pi<points.Length;pi++)
						{
							points[pi].Y-=1;
						}
					}
				}
			}
			objGraphicsBitmap.FillRectangle(new SolidBrush(bg),this.Size.Width-85,0,this.Size.Width,Size.Height);
			for (i=0;i<256;i++)
			{
				objGraphicsBitmap.DrawLine(new Pen(new SolidBrush(calColor(i,cmap)),1f),this.Size.Width-45,20+i,this.Size.Width-55,20+i);
			}
			for (i=0;i<=256;i+=32) 
			{
				double magni=((double)i/256)*max*100;
				objGraphicsBitmap.DrawString(magni.ToString("###0.000"),new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-40,17+i);
			}
			
			objGraphicsBitmap.DrawString("cm",new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-55,281);
			objGraphicsBitmap.DrawString("Thickness scale",new System.Drawing.Font("Tahoma",6),new SolidBrush(invColor(bg)),this.Size.Width-75,5);


			optWorkSpace.Image=_backbuffer;
		}

		/// <summary>
		/// th[i,j,*] holds thItr[i,j] sample indices per cell; they are sorted in place, so the
		/// caller's array is changed, and the middle half is averaged to drop outliers.
		/// </summary>
		public double[,] calThick(int[,,] th,int [,] thItr,double sonicSpd,double timeDelay,double sampling_rate)
		{
			double [,] thic=new double[th.GetLength(0),th.GetLength(1)];
			
			for (int i=0;i<thic.GetLength(0);i++)
			{
				for (int j=0;j<thic.GetLength(1);j++)
				{	
					//sort ..
					for (int a=0;a<thItr[i,j]-1;a++)
					{
						for (int b=a+1;b<thItr[i,j];b++)
						{
							if (th[i,j,a]>th[i,j,b])
							{
								swap(ref th[i,j,a],ref th[i,j,b]); //두값을 바꿈 .
							}
						}
					}


					//유효값한 계산
					double avgTh=0;
					int cntTh=0;
					// Indices run from floor(n*0.25) to floor(n*0.75) inclusive, e.g. n=8 averages
					// indices 2..6 (five values); n=0 still reads th[i,j,0] once.
					for (int a=(int)(thItr[i,j]*0.25);a<=(int) (thItr[i,j]*0.75);a++)
					{
						avgTh+=th[i,j,a];
						cntTh++;
					}
					thic[i,j]=avgTh/cntTh;

				}
			}

			for (int i=0;i<thic.GetLength(0);i++)
			{
				for (int j=0;j<thic.GetLength(1);j++)
				{	
					// Sample index becomes time, minus timeDelay, times sonicSpd, halved; e.g.
					// 5900, index 100, rate 1e8 and delay 0 give 0.00295, and negative results are
					// clamped to 0.
					thic[i,j]=sonicSpd*(thic[i,j]/sampling_rate-timeDelay)/2.0;
					if (thic[i,j]<0)
					{
						thic[i,j]=0;
					}
				}
			}
			// Kept so scrolling can redraw without the caller.
			thick=thic;

			return thic;
		}
		/// <summary>
		/// Only the PictureBox color; DrawChart clears with its own bg argument.
		/// </summary>
		public void setBg(Color c)
		{
			this.optWorkSpace.BackColor=c;
		}
		/// <summary>
		/// Shows a thumbnail 1.5 times as wide as the box is high, e.g. 480x320 for a height of
		/// 320.
		/// </summary>
		public void setBitmap(Bitmap bm)
		{
			optWorkSpace.Image=bm.GetThumbnailImage(optWorkSpace.Height/2*3,optWorkSpace.Height,null,new System.IntPtr());
		}
		/// <summary>
		/// Used by the per-cell sort in calThick.
		/// </summary>
		private void swap(ref int a,ref int b)
		{
			int tmp=a;
			a=b;
			b=tmp;
		}

		private void hsb_Scroll(object sender, ScrollEventArgs e)
		{
		
		}

		private void hsb_ValueChanged(object sender, EventArgs e)
		{
			// Redraws the last calThick grid on black with no highlight, once there is one.
			if (thick!=null)
			{
				DrawChart(Color.Black,save_cmap,thick,new Point(-1,-1),true);
			}
		}

		private void vsb_Scroll(object sender, ScrollEventArgs e)
		{
			// Scroll comes before the bar takes the new value, which the redraw reads.
			vsb.Value=e.NewValue;
			if (thick!=null)
			{
				DrawChart(Color.Black,save_cmap,thick,new Point(-1,-1),true);
			}
		}
	}
}
