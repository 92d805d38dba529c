// Stand-in for OxyPlot.WindowsForms (not served for net48 here): a PlotView control that renders
// its OxyPlot.Core PlotModel (axes, series, legend) with System.Drawing. No mouse interaction
// (tracker, zoom, pan): only drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace OxyPlot.WindowsForms
{
    public class PlotView : Control, IPlotView
    {
        private PlotModel model;
        private bool updateDataFlag = true;

        public PlotView()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public PlotModel Model
        {
            get { return model; }
            set
            {
                if (model == value) return;
                if (model != null) ((IPlotModel)model).AttachPlotView(null);
                model = value;
                if (model != null) ((IPlotModel)model).AttachPlotView(this);
                InvalidatePlot(true);
            }
        }

        public PlotModel ActualModel { get { return model; } }
        Model IView.ActualModel { get { return model; } }
        public IController ActualController { get { return null; } }
        public OxyRect ClientArea { get { return new OxyRect(0, 0, ClientSize.Width, ClientSize.Height); } }

        public void InvalidatePlot(bool updateData = true)
        {
            updateDataFlag |= updateData;
            if (IsHandleCreated && InvokeRequired) BeginInvoke(new Action(Invalidate));
            else Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (model == null || ClientSize.Width <= 0 || ClientSize.Height <= 0) return;
            lock (model.SyncRoot)
            {
                ((IPlotModel)model).Update(updateDataFlag);
                updateDataFlag = false;
                if (!model.Background.IsUndefined()) e.Graphics.Clear(ToColor(model.Background));
                using (GraphicsRenderContext rc = new GraphicsRenderContext(e.Graphics))
                {
                    ((IPlotModel)model).Render(rc, new OxyRect(0, 0, ClientSize.Width, ClientSize.Height));
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        public void HideTracker() { }
        public void ShowTracker(TrackerHitResult trackerHitResult) { }
        public void HideZoomRectangle() { }
        public void ShowZoomRectangle(OxyRect rectangle) { }
        public void SetCursorType(CursorType cursorType) { }
        public void SetClipboardText(string text) { Clipboard.SetText(text); }

        internal static Color ToColor(OxyColor c)
        {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }
    }

    /// <summary>The drawing calls of OxyPlot's renderer on a System.Drawing surface.</summary>
    internal class GraphicsRenderContext : ClippingRenderContext, IDisposable
    {
        private readonly Graphics g;

        public GraphicsRenderContext(Graphics g)
        {
            this.g = g;
            RendersToScreen = true;
        }

        private static PointF[] ToPoints(IList<ScreenPoint> points)
        {
            return points.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
        }

        private static Pen MakePen(OxyColor stroke, double thickness, double[] dashArray)
        {
            Pen pen = new Pen(PlotView.ToColor(stroke), (float)Math.Max(thickness, 0.1));
            if (dashArray != null && dashArray.Length > 1 && dashArray.All(d => d > 0))
                pen.DashPattern = dashArray.Select(d => (float)(d / Math.Max(thickness, 1))).ToArray();
            return pen;
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2 || !stroke.IsVisible() || thickness <= 0) return;
            g.SmoothingMode = edgeRenderingMode == EdgeRenderingMode.PreferSpeed ? SmoothingMode.None : SmoothingMode.AntiAlias;
            using (Pen pen = MakePen(stroke, thickness, dashArray))
                g.DrawLines(pen, ToPoints(points));
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2) return;
            PointF[] pts = ToPoints(points);
            g.SmoothingMode = edgeRenderingMode == EdgeRenderingMode.PreferSpeed ? SmoothingMode.None : SmoothingMode.AntiAlias;
            if (fill.IsVisible())
                using (Brush brush = new SolidBrush(PlotView.ToColor(fill)))
                    g.FillPolygon(brush, pts);
            if (stroke.IsVisible() && thickness > 0)
                using (Pen pen = MakePen(stroke, thickness, dashArray))
                    g.DrawPolygon(pen, pts);
        }

        private static Font MakeFont(string fontFamily, double fontSize, double fontWeight)
        {
            return new Font(string.IsNullOrEmpty(fontFamily) ? FontFamily.GenericSansSerif.Name : fontFamily,
                (float)(fontSize <= 0 ? 12 : fontSize), fontWeight >= 700 ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || !fill.IsVisible()) return;
            using (Font font = MakeFont(fontFamily, fontSize, fontWeight))
            using (Brush brush = new SolidBrush(PlotView.ToColor(fill)))
            {
                SizeF size = g.MeasureString(text, font);
                if (maxSize != null)
                    size = new SizeF((float)Math.Min(size.Width, maxSize.Value.Width), (float)Math.Min(size.Height, maxSize.Value.Height));
                float dx = halign == HorizontalAlignment.Center ? -size.Width / 2 : halign == HorizontalAlignment.Right ? -size.Width : 0;
                float dy = valign == VerticalAlignment.Middle ? -size.Height / 2 : valign == VerticalAlignment.Bottom ? -size.Height : 0;
                GraphicsState state = g.Save();
                g.TranslateTransform((float)p.X, (float)p.Y);
                if (Math.Abs(rotate) > double.Epsilon) g.RotateTransform((float)rotate);
                g.DrawString(text, font, brush, new RectangleF(dx, dy, size.Width + 1, size.Height + 1));
                g.Restore(state);
            }
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text)) return OxySize.Empty;
            using (Font font = MakeFont(fontFamily, fontSize, fontWeight))
            {
                SizeF size = g.MeasureString(text, font);
                return new OxySize(size.Width, size.Height);
            }
        }

        protected override void SetClip(OxyRect clippingRectangle)
        {
            g.SetClip(new RectangleF((float)clippingRectangle.Left, (float)clippingRectangle.Top, (float)clippingRectangle.Width, (float)clippingRectangle.Height));
        }

        protected override void ResetClip()
        {
            g.ResetClip();
        }

        public void Dispose() { }
    }
}
