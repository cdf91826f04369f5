/*
 * Turns each item owned by a section into a triangulated Poly2Tri polygon with holes, tessellating
 * arc edges into points. It combines the items' areas and centroids into an area-weighted centre
 * of mass. It then shifts every outline and hole point so that centre becomes the origin, and
 * grows a bounding box from the shifted outline points. CenterOfMass keeps the original, unshifted
 * position, while the polygons and BoundingBox are relative to it.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Sections;
using NorroRex.Util.Poly2Tri;
using RentaZa.Util.Poly2Tri.Triangulation.TriangulationPoint;
using System;
using System.Collections.Generic;
using Point2D = NorroRex.Util.Poly2Tri.Point2D;
using Polygon = NorroRex.Util.Poly2Tri.Polygon;

namespace NorroRex.Util
{
    public class CrossSection
    {
        #region Methods - public

        public CrossSection(Section section)
        {
            List<SectionItem> sectionItems = section?.GetBackRefHoldersWhere<SectionItem>(NorroRex.ModelObjects.General.eReferenceType.eOwnedBy);
            Dictionary<SectionItem, Polygon> sectionPolygonsTemp = new Dictionary<SectionItem, Polygon>();
            double totalArea = 0;
            double areaSum = 0.0;
            Point2D centroid = new Point2D();
            Point2D totalCS = new Point2D();

            // Area-weighted centroid: items of area 2 at x=0 and area 6 at x=4 give totalCS.X = 24
            // and areaSum = 8, so X = 3.
            foreach (SectionItem cs in sectionItems) {
                Polygon template = GetOutline(cs.Polygon);
                // Triangulation fills the polygon's own triangle data, which later code reads
                // through SectionPolygons.
                GetTriangulation(template);
                totalArea = template.GetArea();
                areaSum += totalArea;
                centroid = template.GetCentroid();
                totalCS.X += centroid.X * totalArea;
                totalCS.Y += centroid.Y * totalArea;
                sectionPolygonsTemp.Add(cs, template);
            }

            // With no items, both sums are zero and the coordinates come out as NaN.
            CenterOfMass = new Point3D(totalCS.X / areaSum, (float)(totalCS.Y / areaSum), 0);

            // The box starts inverted, with Min at +max and Max at -max, so the first point lies
            // outside it on every side and is added.
            BoundingBox = new BoundingBox(new Point3D(float.MaxValue, float.MaxValue, 0), new Point3D(-float.MaxValue, -float.MaxValue, -float.MaxValue));

            foreach (var item in sectionPolygonsTemp)
            {
                foreach (Point2D point in item.Value.Points)
                {
                    // Translate changes the shared point objects in place, so the stored polygons
                    // end up centred on the centre of mass. A point is added to the box only when
                    // it lies outside the box on at least one side.
                    point.Translate(-CenterOfMass.X, -CenterOfMass.Y);
                    if (BoundingBox.Min.X > point.X)
                        BoundingBox = BoundingBox + new Point3D(point.X, point.Y, 0);
                    else if (BoundingBox.Min.Y > point.Y)
                        BoundingBox = BoundingBox + new Point3D(point.X, point.Y, 0);
                    else if (BoundingBox.Max.X < point.X)
                        BoundingBox = BoundingBox + new Point3D(point.X, point.Y, 0);
                    else if (BoundingBox.Max.Y < point.Y)
                        BoundingBox = BoundingBox + new Point3D(point.X, point.Y, 0);
                }
                // Hole points are shifted the same way but do not contribute to the bounding box.
                if (item.Value.Holes != null)
                    foreach (Polygon hole in item.Value.Holes)
                    {
                        foreach (var point in hole.Points)
                        {
                            point.Translate(-CenterOfMass.X, -CenterOfMass.Y);
                        }

                    }
            }
            SectionPolygons = sectionPolygonsTemp;
        }

        public Point3D CenterOfMass { get; }
        public BoundingBox BoundingBox { get; }
        /// <summary>
        /// The constructor always replaces this initial empty dictionary.
        /// </summary>
        public IReadOnlyDictionary<SectionItem, Polygon> SectionPolygons { get; } = new Dictionary<SectionItem, Polygon>();

        #endregion Methods - public

        #region private methods
        private static Polygon GetOutline(NorroRex.ModelObjects.Geometry.Polygon csPoly)
        {
            var poly2trilPoly = new Polygon(ConvertOutline(csPoly));
            foreach (NorroRex.ModelObjects.Geometry.Polygon cshole in csPoly.Holes)
            {
                var hole = new Polygon(ConvertOutline(cshole));
                poly2trilPoly.AddHole(hole);
            }
            return poly2trilPoly;
        }

        /// <summary>
        /// Each edge contributes only its start node; its end is the next edge's start. Arcs also
        /// add evenly spaced interior points.
        /// </summary>
        private static List<PolygonPoint> ConvertOutline(NorroRex.ModelObjects.Geometry.Polygon csPoly)
        {
            List<PolygonPoint> points = new List<PolygonPoint>();
            foreach (IEdge seg in csPoly.Edges)
            {
                points.Add(new PolygonPoint(seg.StartNode.X, seg.StartNode.Y));
                if (seg is Arc arc)
                {
                    // Rounds to an even number of 22.5-degree steps. For a quarter arc, π/2 ÷ π/8
                    // = 4, halved to 2, plus 0.5 gives 2, doubled to 4, which adds interior points
                    // at r = 0.25, 0.5 and 0.75. For an arc of π/16, 0.25 + 0.5 truncates to 0, so
                    // no interior points are added.
                    int division = 2 * (int)(Math.Round(arc.AngleRadian / (Math.PI / 2 / 4) / 2, 6) + 0.5);
                    for (int i = 1; i < division; i++)
                    {
                        double r = (double)i / (double)division;
                        arc.EvaluateEdgeAtParameter(out Point3D p, r);
                        points.Add(new PolygonPoint(p.X, p.Y));
                    }
                }
            }
            return points;
        }

        private static void GetTriangulation(Polygon sectionPolygon)
        {
            DTSweepContext dsc = new DTSweepContext();
            // Prepare triangulation context, this is where the Triangulation is stored (e.g. convex hull triangles, interior triangles, nodes, edges)
            dsc.PrepareTriangulation(sectionPolygon);
            DTSweep.Triangulate(dsc);
        }
        #endregion private methods
    }
}
