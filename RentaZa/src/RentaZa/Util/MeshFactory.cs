/*
 * Derives placed cross-section planes along a beam's edge. Each plane is the edge's cross-section
 * plane at a point, rotated about its X axis by the beam's direction angle and then shifted by an
 * eccentricity vector. That vector comes from the section's centroid or bounding box, plus the
 * beam's Y and Z offsets. Cross sections are taken from the optional cache when present, otherwise
 * built anew; the cache is only read.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Structural;
using System.Collections.Generic;

namespace NorroRex.Util
{
    public static class MeshFactory
    {
        #region Methods - public
        public static bool CreateBeamMesh(Beam beam, IMeshBuilder meshBuilder, Dictionary<NorroRex.ModelObjects.Sections.Section, CrossSection> sectionCache = null)
        {
            if (beam?.Section == null)
                return false;

            CrossSection cs;
            if (sectionCache?.ContainsKey(beam.Section) == true)
                cs = sectionCache[beam.Section];
            else
                cs = new CrossSection(beam.Section);

            List<Plane> crossSectionPlanes = new List<Plane>();

            switch (beam.Edge)
            {
                // ProcessLinear tube
                case NorroRex.ModelObjects.Geometry.Line _:
                    Plane facePlane0, facePlane1;

                    // If either end plane fails, no planes are kept and the result is false.
                    if (!TryGetBeamCrossSectionPlaneAtPoint(beam, beam.Edge.StartNode.Value, out facePlane0, sectionCache) ||
                        !TryGetBeamCrossSectionPlaneAtPoint(beam, beam.Edge.EndNode.Value, out facePlane1, sectionCache))
                        return false;

                    crossSectionPlanes.Add(facePlane0);
                    crossSectionPlanes.Add(facePlane1);
                    break;
                // Process arc
                case NorroRex.ModelObjects.Geometry.Arc arc:
                    // Uses 100 segments per full turn, clamped to 8..1000. A 90° arc gives 25
                    // segments, and the inclusive loop yields 26 planes at parameters 0, 0.04, …,
                    // 1. A 30° arc is raised to 8 segments.
                    int segmentsNum = (int)(100 * arc.AngleDeg / 360.0);
                    if (segmentsNum < 8)
                        segmentsNum = 8;
                    if (segmentsNum > 1000)
                        segmentsNum = 1000;
                    for (int i = 0; i <= segmentsNum; i++)
                    {
                        var eval = (double)i / (double)segmentsNum;
                        arc.EvaluateEdgeAtParameter(out Point3D p, eval);
                        if (!TryGetBeamCrossSectionPlaneAtPoint(beam, p, out Plane facePlane, sectionCache))
                            return false;

                        crossSectionPlanes.Add(facePlane);
                    }
                    break;
                // Not support edge type
                default:
                    return false;
            }
            return false;
        }
        #endregion Methods - public

        #region Methods - private
        private static void AddBeamEndFaceToMesh(CrossSection crossSection, IMeshBuilder builder,
            Plane facePlane, bool startFace)
        {
            var polys = crossSection.SectionPolygons;
            //foreach section polygon
            foreach (var poly in polys)
                //foreach delaunay triangle
                foreach (var d_tri in poly.Value.Triangles)
                    foreach (var point in d_tri.Points)
                    {
                        Point3D vv = new Point3D(point.X, point.Y, 0) * default(Transform);
                    }
        }

        /// <summary>
        /// Returns false only for a missing beam or section. An unlisted eccentricity type throws
        /// instead.
        /// </summary>
        private static bool TryGetBeamEccentricityVector(Beam beam, out Vector3D ecc, Dictionary<NorroRex.ModelObjects.Sections.Section, CrossSection> sectionCache = null)
        {
            ecc = Vector3D.globalO;

            if (beam?.Section == null)
                return false;

            CrossSection cs;
            if (sectionCache?.ContainsKey(beam.Section) == true)
                cs = sectionCache[beam.Section];
            else
                cs = new CrossSection(beam.Section);

            // Bounding box coordinates are relative to the section's centre of mass. EccType_C
            // uses the centroid's own offset from the section's original origin.
            var BB = cs.BoundingBox;
            switch (beam.EccType)
            {
                case Constants.eEccType.EccType_C:
                    ecc = new Vector3D(cs.CenterOfMass.X, cs.CenterOfMass.Y);
                    break;
                case Constants.eEccType.EccType_BL:
                    ecc = new Vector3D(BB.Min.X, BB.Min.Y);
                    break;
                case Constants.eEccType.EccType_BM:
                    ecc = new Vector3D(BB.Center.X, BB.Min.Y);
                    break;
                case Constants.eEccType.EccType_BR:
                    ecc = new Vector3D(BB.Max.X, BB.Min.Y);
                    break;
                case Constants.eEccType.EccType_ML:
                    ecc = new Vector3D(BB.Min.X, BB.Center.Y);
                    break;
                case Constants.eEccType.EccType_MM:
                    ecc = new Vector3D(BB.Center.X, BB.Center.Y);
                    break;
                case Constants.eEccType.EccType_MR:
                    ecc = new Vector3D(BB.Max.X, BB.Center.Y);
                    break;
                case Constants.eEccType.EccType_TL:
                    ecc = new Vector3D(BB.Min.X, BB.Max.Y);
                    break;
                case Constants.eEccType.EccType_TM:
                    ecc = new Vector3D(BB.Center.X, BB.Max.Y);
                    break;
                case Constants.eEccType.EccType_TR:
                    ecc = new Vector3D(BB.Max.X, BB.Max.Y);
                    break;
                default:
                    throw new System.NotImplementedException(
                        "This eccentricity type is not implemented for preview generation: " + beam.EccType.ToString());
            }

            // Section-plane X and Y fill the vector's X and Y components. The beam's user offsets
            // are added in Y and Z.
            ecc += new Vector3D(0, beam.Eccentricity_Y, beam.Eccentricity_Z);
            return true;
        }

        /// <summary>
        /// A beam whose edge is null makes the comparison null rather than false, so the method
        /// continues with GlobalXY. A null beam is still rejected by the eccentricity step.
        /// </summary>
        private static bool TryGetBeamCrossSectionPlaneAtPoint(Beam beam, Point3D point,
            out Plane plane, Dictionary<NorroRex.ModelObjects.Sections.Section, CrossSection> sectionCache = null)
        {
            plane = Plane.GlobalXY;
            //transform solid axes alog beam local axes
            if (beam?.Edge?.GetCrossSectionPlaneAtPoint(out plane, point) == false)
                return false;

            if (!TryGetBeamEccentricityVector(beam, out Vector3D ecc, sectionCache))
                return false;

            // The rotation is applied before the eccentricity shift.
            plane *= Transform.CreateRotationTransform(plane.X, beam.Direction_Rad);
            plane += ecc;

            return true;
        }
        #endregion Methods - private
    }
}
