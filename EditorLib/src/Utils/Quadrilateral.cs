/*
 * A four-corner zone edited through a property grid, with corners kept in parallel x and y arrays
 * of length four. A selected corner can be dragged only while the shape stays convex, otherwise
 * the whole shape moves; hit testing splits it into the triangles 0-1-2 and 0-2-3. The nested
 * converter turns the shape to and from the space-separated integer text that ToString produces,
 * and the XML methods store the corners as attributes x0..x3 and y0..y3.
 */
using Editor.ComponentModel;
using Editor.Xml;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Editor.Utils
{
    [Serializable]
    [TypeConverter(typeof(Quadrilateral.QuadrilateralConverter))]
    public class Quadrilateral
    {
        [Category("Zone")]
        public virtual float X0
        {
            get { return x[0]; }
            set { x[0] = value; }
        }
        [Category("Zone")]
        public virtual float Y0
        {
            get { return y[0]; }
            set { y[0] = value; }
        }
        [Category("Zone")]
        public virtual float X1
        {
            get { return x[1]; }
            set { x[1] = value; }
        }
        [Category("Zone")]
        public virtual float Y1
        {
            get { return y[1]; }
            set { y[1] = value; }
        }
        [Category("Zone")]
        public virtual float X2
        {
            get { return x[2]; }
            set { x[2] = value; }
        }
        [Category("Zone")]
        public virtual float Y2
        {
            get { return y[2]; }
            set { y[2] = value; }
        }
        [Category("Zone")]
        public virtual float X3
        {
            get { return x[3]; }
            set { x[3] = value; }
        }
        [Category("Zone")]
        public virtual float Y3
        {
            get { return y[3]; }
            set { y[3] = value; }
        }
        [Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                for (int i = 0; i < x.Length; i++)
                {
                    if (x[i] != 0 || y[i] != 0)
                        return false;
                }
                return true;
            }
        }
        [Browsable(false)]
        public int DraggablePoint
        {
            get { return _draggablePoint; }
            set { _draggablePoint = value; }
        }
        protected float[] x = new float[4];
        protected float[] y = new float[4];
        private int _draggablePoint = -1;

        public Quadrilateral() { }

        public Quadrilateral(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            Set(x0, y0, x1, y1, x2, y2, x3, y3);
        }

        public void Set(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            x[0] = x0; x[1] = x1; x[2] = x2; x[3] = x3;
            y[0] = y0; y[1] = y1; y[2] = y2; y[3] = y3;
        }

        /// <summary>
        /// Reads through the virtual properties, so a subclass overriding them controls what is
        /// copied.
        /// </summary>
        public void Set(Quadrilateral other)
        {
            Set(other.X0, other.Y0, other.X1, other.Y1, other.X2, other.Y2, other.X3, other.Y3);
        }

        public void MoveDraggablePointOrWholeQuad(float moveX, float moveY)
        {
            // An out-of-range index translates every corner, with no convexity check.
            if (DraggablePoint < 0 || DraggablePoint >= x.Length)
            {
                for (int i = 0; i < x.Length; i++)
                {
                    x[i] += moveX;
                    y[i] += moveY;
                }
                return;
            }

            x[DraggablePoint] += moveX;
            y[DraggablePoint] += moveY;

            // The move is applied first and tested afterward; a result that fails isConvex is
            // undone, so the corner stays where it was.
            if (!isConvex())
            {
                x[DraggablePoint] -= moveX;
                y[DraggablePoint] -= moveY;
            }
        }

        public bool arePointsOnOneSide(float x0, float y0, float x1, float y1, float lx0, float ly0, float lx1, float ly1)
        {
            // For a non-vertical line, computes each point's vertical offset from the line and
            // requires the two offsets to share a sign or include a zero; the two comparisons
            // amount to lx0 != lx1. For line (0,0)-(2,0), points (1,1) and (1,2) give 1·2 ≥ 0, so
            // true; (1,1) and (1,−1) give −1, so false. A vertical line compares horizontal
            // offsets instead.
            if (lx0 < lx1 || lx0 > lx1)
                return ((y0 - ly0 + (ly0 - ly1) * (x0 - lx0) / (lx1 - lx0)) * (y1 - ly0 + (ly0 - ly1) * (x1 - lx0) / (lx1 - lx0)) >= 0 ? true : false);
            else
                return (x0 - lx0) * (x1 - lx1) >= 0 ? true : false;
        }

        /// <summary>
        /// For edges 0-1, 1-2 and 2-3 in turn, requires the two corners not on that edge to lie on
        /// the same side of its line. Points exactly on the line pass because of the ≥ 0 test.
        /// </summary>
        public bool isConvex()
        {
            for (int j = 0; j < x.Length - 1; j++)
            {
                for (int k = 0; k < x.Length - 1; k++)
                {
                    if (k != j && k != j + 1)
                        for (int i = k + 1; i < x.Length; i++)
                        {
                            if (i != j && i != j + 1)
                                if (!arePointsOnOneSide(x[i], y[i], x[k], y[k], x[j], y[j], x[j + 1], y[j + 1])) { return false; }
                        }
                }
            }
            return true;
        }

        private bool checkTriangle(System.Drawing.PointF point, float x0, float y0, float x1, float y1, float x2, float y2)
        {
            // The point is inside when all three edge cross products are non-negative; points on
            // an edge count as inside.
            return ((point.X - x0) * (y0 - y1) - (point.Y - y0) * (x0 - x1) >= 0 &&
                    (point.X - x1) * (y1 - y2) - (point.Y - y1) * (x1 - x2) >= 0 &&
                    (point.X - x2) * (y2 - y0) - (point.Y - y2) * (x2 - x0) >= 0);
        }

        private bool isPointInTriangle(System.Drawing.PointF point, float x0, float y0, float x1, float y1, float x2, float y2)
        {
            // Swaps the last two vertices for one winding so the single sign test in checkTriangle
            // fits either order: (0,0),(1,0),(0,1) and (0,0),(0,1),(1,0) both end up testing the
            // first order, and (0.2,0.2) gives 0.2, 0.6 and 0.2, so inside.
            if ((x0 - x1) * (y2 - y1) > (y0 - y1) * (x2 - x1))
                return checkTriangle(point, x0, y0, x2, y2, x1, y1);
            else
                return checkTriangle(point, x0, y0, x1, y1, x2, y2);
        }

        public bool isPointInQuadrilateral(System.Drawing.PointF point)
        {
            // Splits the quad along the diagonal from corner 0 to corner 2.
            return (isPointInTriangle(point, X0, Y0, X1, Y1, X2, Y2) ||
                    isPointInTriangle(point, X0, Y0, X2, Y2, X3, Y3));
        }

        private System.Drawing.PointF tmpPoint = new System.Drawing.PointF();
        /// <summary>
        /// Returns the centre of the axis-aligned bounding box, not the average of the corners:
        /// (0,0), (10,0), (10,2), (0,4) gives (5,2). The result is built in a reused field, but
        /// PointF is a struct, so the caller gets a copy.
        /// </summary>
        public System.Drawing.PointF getCenterPoint()
        {
            float minX = Single.MaxValue;
            float minY = Single.MaxValue;
            float maxX = Single.MinValue;
            float maxY = Single.MinValue;
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] < minX) minX = x[i];
                if (y[i] < minY) minY = y[i];
                if (x[i] > maxX) maxX = x[i];
                if (y[i] > maxY) maxY = y[i];
            }
            tmpPoint.X = minX + (maxX - minX) / 2;
            tmpPoint.Y = minY + (maxY - minY) / 2;
            return tmpPoint;
        }

        private RectangleF tmpRectangle = new RectangleF();
        public RectangleF GetBoundingBox()
        {
            float minX = Single.MaxValue;
            float minY = Single.MaxValue;
            float maxX = Single.MinValue;
            float maxY = Single.MinValue;
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] < minX) minX = x[i];
                if (y[i] < minY) minY = y[i];
                if (x[i] > maxX) maxX = x[i];
                if (y[i] > maxY) maxY = y[i];
            }
            // Uses the same min/max scan as getCenterPoint; RectangleF is a struct, so the caller
            // gets a copy of the reused field.
            tmpRectangle.X = minX;
            tmpRectangle.Y = minY;
            tmpRectangle.Width = maxX - minX;
            tmpRectangle.Height = maxY - minY;
            return tmpRectangle;
        }

        public override string ToString()
        {
            // Coordinates are truncated to integers, so fractions are lost in this text, which is
            // the format ConvertFrom parses.
            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7}",
                (int) X0, (int) Y0, (int) X1, (int) Y1, (int) X2, (int) Y2, (int) X3, (int) Y3);
        }

        public virtual void LoadFromXml(XmlElement nodeQuad)
        {
            for (int i = 0; i < x.Length; i++)
            {
                // Missing attributes read as 0.
                x[i] = (float) Xml.Xml.GetAttrValue(nodeQuad, "x" + i, 0f);
                y[i] = (float) Xml.Xml.GetAttrValue(nodeQuad, "y" + i, 0f);
            }
        }

        public virtual void SaveToXml(XmlElement nodeQuad)
        {
            for (int i = 0; i < x.Length; i++)
            {
                // float.ToString uses the current culture's number format.
                Xml.Xml.AppendAttribute(nodeQuad, "x" + i, x[i].ToString());
                Xml.Xml.AppendAttribute(nodeQuad, "y" + i, y[i].ToString());
            }
        }

        public void SetEmpty()
        {
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = 0;
                y[i] = 0;
            }
        }

        public class QuadrilateralConverter : ExpandableObjectConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string)) return true;
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // The object to fill comes from TypeDescriptorContext.GetValue, given a new
                    // quad as the fallback.
                    Quadrilateral value2 = (Quadrilateral)ComponentModel.TypeDescriptorContext.GetValue(context, new Quadrilateral());

                    string s = (string)value;
                    string[] vals = s.Split(' ');
                    try
                    {
                        // Fewer than eight tokens leaves the corners unchanged. Split(' ') turns
                        // double spaces into empty tokens that fail int.Parse. A parse failure is
                        // swallowed, keeping the corners set before it: "1 2 x 4 5 6 7 8" sets
                        // only corner 0 to (1,2).
                        if (vals.Length >= value2.x.Length * 2)
                        {
                            for (int i = 0; i < (value2.x.Length) * 2; i += 2)
                            {
                                // Only integers parse, so text such as "1.5" stops the loop at
                                // that token.
                                value2.x[i / 2] = int.Parse(vals[i]);
                                value2.y[i / 2] = int.Parse(vals[i + 1]);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return value2;
                }
                return base.ConvertFrom(context, culture, value);
            }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    Quadrilateral q = (Quadrilateral)value;
                    return q.ToString();
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return base.GetProperties(context, value, attributes);
            }
        }
    }
}
