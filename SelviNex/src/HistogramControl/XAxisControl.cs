/*
 * Draws the horizontal ruler of a histogram view, placing tick marks, numeric labels and a dotted
 * cursor line by converting view coordinates through m_dataProvider. The overrides of Zoom,
 * GetClientSize, GetViewSize, GetZoomFactor and FitToWindow bind the shared AxisControl logic to
 * the X dimension. In the designer it paints a fixed sample scale instead.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.ComponentModel;

namespace HistogramControl
{
	internal class XAxisControl : AxisControl
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
  
		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		public XAxisControl()
		{
			InitializeComponent();
			
			//DoubleBuffer
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle( ControlStyles.DoubleBuffer, true);
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.ResizeRedraw, true );
		}

		/// <summary>
		/// Keeps the base width and grows the height so a label fits below LabelPosition; if
		/// CreateGraphics throws, the preferred size is 0 by 0.
		/// </summary>
		public override System.Drawing.Size GetPreferredSize( System.Drawing.Size proposedSize )
		{
			System.Drawing.Size size = base.GetPreferredSize( proposedSize );
			
			Graphics g = null;
			try
			{
				g = CreateGraphics();
			}
			catch( System.Exception )
			{
				size.Height = 0;
				size.Width = 0;
				return size;
			}
			using ( g )
			{
				string resGetPreferredSize;

				if( IsInDesignMode || m_dataProvider == null )
				{
					// Placeholder label text, because there is no data provider to ask.
					resGetPreferredSize = "100"; //be careful! make it longer then expected
				}
				else
				{
					// Measures the label at the right end of the data range, MaxX, as the text
					// whose height sets the axis height.
					System.Drawing.PointF viewPos = m_dataProvider.Translate( new PointF( (float)m_dataProvider.MaxX, 0) );
					resGetPreferredSize = m_dataProvider.GetXAxisLabelText( viewPos.X );
				}

				System.Drawing.SizeF textSize = g.MeasureString( resGetPreferredSize, Font );
				size.Height = Math.Max(size.Height, LabelPosition+(int)textSize.Height);
			}
			return size;
		}

		protected override void OnPaint( PaintEventArgs pe )
		{
			Graphics g = pe.Graphics;
			if( IsInDesignMode )
			{
				using( Pen pen = new Pen( System.Drawing.Color.Black, 1 ) )
				using( Brush brush = new SolidBrush( System.Drawing.Color.Black ) )
				{
					// Sample scale: a tick every 20 pixels, a long tick and label every 100,
					// labelled x / 10, so x = 200 shows 20.
					for (int x = 0; x < ClientSize.Width; x += 20)
					{
						if ( x % 100 == 0)
						{
							g.DrawLine( pen,
								x, 0,
								x, LargeMarkerLength);
						}
						else
						{
							g.DrawLine( pen,
								x, 0,
								x, SmallMarkerLength);
						}

						if (x % 100 == 0)
						{
							int val = x / 10;
							string stVal = val.ToString();
						
							SizeF textSize = g.MeasureString( stVal, Font );
							PointF pos = new PointF(x - textSize.Width / 2, LabelPosition);
							if (pos.X < 0) 
								pos.X = 0;
							if (pos.X > ClientSize.Width - textSize.Width)
								pos.X = ClientSize.Width - textSize.Width;
							g.DrawString( stVal,
								Font,
								brush,
								pos );
						}
					}
				}
			}
			else if( ( DataProvider != null ) && DataProvider.HasDataRows && GetViewSize() > 0 )
			{
				int markersPerScreen;
				int markerUnit;
				int greaterMarkerInterval;
				GetMarkerParameter( out markersPerScreen, out markerUnit, out greaterMarkerInterval );
				System.Drawing.PointF viewOrigin = m_dataProvider.ViewOrigin;
				// Rounds the view origin down to a whole marker unit, e.g. origin 137 with unit 10
				// starts at 130, so ticks sit on multiples of the unit.
				int viewOrginRounded = ( (int)viewOrigin.X / markerUnit ) * markerUnit;

				using( System.Drawing.Pen pen = new Pen( System.Drawing.Color.Black, 1 ) )
				using( Brush brush = new SolidBrush( System.Drawing.Color.Black ) )
				{
					for( int i = viewOrginRounded; i < viewOrginRounded + markersPerScreen*markerUnit; i += markerUnit )
					{
						PointF pos = m_dataProvider.ViewToClient( new PointF( i, 0 ), ClientSize );
						
						// Only multiples of greaterMarkerInterval get a long tick and a label.
						if( i % greaterMarkerInterval != 0 )
						{
							DrawMarker( g, pen, pos, SmallMarkerLength );
						}
						else
						{
							DrawMarker( g, pen, pos, LargeMarkerLength );

							//Draw Text
							string stNumber = m_dataProvider.GetXAxisLabelText( i );
							DrawLabel( g, brush, stNumber, pos );
							
						}
					}

					PointF viewOrigin1 = m_dataProvider.ViewOrigin;
				
					// The cursor line is drawn only while m_cursorViewPos lies inside the visible
					// range, origin included and right edge excluded.
					if (viewOrigin1.X <= m_cursorViewPos && 
						 m_cursorViewPos < m_dataProvider.ViewOrigin.X + m_dataProvider.ViewSize.Width)
					{
						PointF clientPoint = m_dataProvider.ViewToClient(new PointF(m_cursorViewPos, 0), ClientSize);
				
						// Set after all ticks are drawn, so only the cursor line is dotted.
						pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

						g.DrawLine(pen, clientPoint.X, 0,
							clientPoint.X, ClientSize.Height);
					}
				}
			}
			
			base.OnPaint( pe );
		}

		private void DrawMarker( Graphics g, Pen pen, PointF clientPoint, int lineLength )
		{
			g.DrawLine( pen,
				clientPoint.X,	0,
				clientPoint.X,	lineLength );

		}

		/// <summary>
		/// Centres the text on the tick and pulls it back inside when it overhangs an edge, but
		/// skips it when the unclamped text would lie wholly outside; e.g. text 30 wide at tick x =
		/// 5 starts at -10, ends at 20, and is drawn at 0.
		/// </summary>
		private void DrawLabel( Graphics g, Brush brush, string text, PointF clientPoint )
		{
			System.Drawing.SizeF textExtension = g.MeasureString( text, Font );
			PointF textPos = new PointF( clientPoint.X - textExtension.Width / 2, LabelPosition );
			
			bool paint;
			if ( textPos.X < 0 )
			{
				paint = ( textPos.X + textExtension.Width > 0 );
				textPos.X = 0;
			}
			else if ( textPos.X + textExtension.Width > this.ClientSize.Width )
			{
				paint = ( textPos.X < this.ClientSize.Width );
				textPos.X = this.ClientSize.Width - textExtension.Width;
			}
			else
				paint = true;
			
			if ( paint )
				g.DrawString( text, Font, brush, textPos );
		}


		/// <summary>
		/// Maps the axis-neutral zoom of AxisControl onto ZoomX, as the size overrides below map
		/// onto the width.
		/// </summary>
		protected override float Zoom
		{
			get
			{
				return m_dataProvider.ZoomX;
			}
			set
			{
				m_dataProvider.ZoomX = value;
			}
		}

		protected override int GetClientSize()
		{
			return ClientSize.Width;
		}

		protected override float GetViewSize()
		{
			return m_dataProvider.ViewSize.Width;
		}

		/// <summary>
		/// Ratio of the current to the press position, e.g. pressed at 50 and now at 100 gives 2; a
		/// position at or left of 0 gives 1.
		/// </summary>
		protected override float GetZoomFactor( PointF mouseViewPos )
		{
			if ( mouseViewPos.X > 0 )
				return mouseViewPos.X / m_mouseDownViewPos.X;
			else
				return 1;
		}

		protected override void FitToWindow()
		{
			m_dataProvider.ZoomX = 1;
		}
	}
}
