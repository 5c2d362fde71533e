/*
 * A 2D point that also holds the RoadPoint passed at construction, exposed read-only through
 * Point.
 */
namespace MissionEditor.Objects.Roads
{
    public class WidthRoadPoint : Editor.Utils.PointF
    {
        private RoadPoint _point;

        public WidthRoadPoint(RoadPoint point)
        {
            _point = point;
        }

        public RoadPoint Point
        {
            get { return _point; }
        }
    }
}
