/*
 * Converts objects from the managed wrapper layer (mDB*, mcs*, mcDPS*, mRolledNeck, stiffener
 * wrappers) into model objects such as sections, section drafts, plate segments, stiffeners, arcs,
 * lines and polygons. Most conversions fill a DeserializationProxy, give it a fresh Guid and call
 * Deserialize with a SpecificErrorHandler built around an ObjDesc of the matching object type.
 * BuildSectionByMacro drives the chain: it hands macro data to mcDPSSectionCreator, then converts
 * the section, the plate segments (keyed by wrapper ID), the draft, rolled necks, design
 * parameters, stiffeners, design stiffeners and the outline polygon. That order matters because
 * later steps look up plate segments and stiffeners by those IDs. TryGetModifiedSection reuses
 * macro rebuilding to produce the section at a point along a tapered member and then shifts its
 * polygon edges vertically.
 */
using NorroRex.Constants;
using NorroRex.ManagedWrappers;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization.CSDBDeserialization;
using RentaZa.Util.Other;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.ModelObjects.Sections
{
    public static class SectionBuilder
    {
        /// <summary>
        /// Builds a brand-new Section from a wrapper section and a steel material. It copies the
        /// wrapper's name, type, subtype, origin and parameters onto a proxy and deserializes it.
        /// </summary>
        internal static Section CreateFromManagedWrapper(mDBSection mDBSection, ISteel material)
        {
            {
                Section.DeserializationProxy deserializationProxy = new Section.DeserializationProxy();

                // A new identity is generated here. ResetAndReloadFrom below deliberately sets
                // none, because it reloads an existing Section.
                deserializationProxy.InstanceGuid = Guid.NewGuid();

                deserializationProxy.Name = mDBSection.Name;
                // The wrapper enum is matched to SectionType by member name through its string
                // form, not by numeric value. A wrapper member whose name has no counterpart in
                // SectionType makes Enum.Parse throw.
                deserializationProxy.SecType = (SectionType)Enum.Parse(typeof(SectionType), mDBSection.Type.ToString());
                deserializationProxy.SubType = mDBSection.SubType;
                deserializationProxy.Origin = mDBSection.Origin;
                deserializationProxy.Parameters = mDBSection.Parameters;
                deserializationProxy.Material = material;

                // The object description carries only the object type and an empty
                // dynamic-attribute list. Every converter in this class builds its description and
                // error handler this same way before calling Deserialize.
                var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.SECTION, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
                var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(deserializationProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
                return deserializationProxy.Deserialize(handler_error);
            }
        }


        /// <summary>
        /// Refills an existing Section from a wrapper section instead of creating one.
        /// BuildSectionByMacro uses it when a section to be modified is supplied. The material here
        /// is any IMaterial, not only ISteel.
        /// </summary>
        internal static void ResetAndReloadFrom(this Section target, mDBSection mDBSection, IMaterial material)
        {
            {
                Section.DeserializationProxy deserializationProxy = new Section.DeserializationProxy();
                deserializationProxy.Name = mDBSection.Name;
                deserializationProxy.SecType = (SectionType)Enum.Parse(typeof(SectionType), mDBSection.Type.ToString());
                deserializationProxy.SubType = mDBSection.SubType;
                deserializationProxy.Origin = mDBSection.Origin;
                deserializationProxy.Parameters = mDBSection.Parameters;
                deserializationProxy.Material = material;

                // The Section's own ResetAndReloadFrom overload takes the proxy, so the target
                // keeps its object while taking the new values.
                target.ResetAndReloadFrom(deserializationProxy, material);
            }
        }

        /// <summary>
        /// Copies X, Y and Z unchanged. ConvertToVector below does the same and differs only in the
        /// result type.
        /// </summary>
        public static Point3D ConvertToPoint(this csVector csVector)
        {
            return new Point3D(csVector.X, csVector.Y, csVector.Z);
        }
        public static Vector3D ConvertToVector(this csVector csVector)
        {
            return new Vector3D(csVector.X, csVector.Y, csVector.Z);
        }

        /// <summary>
        /// Converting a 4x4 homogenous matrix to a plane: the origo and the X and Y axes are used.
        /// The X, Y and Z axes of the matrix must form a right handed coordinate system.
        /// </summary>
        /// <param name="csMatrix"></param>
        /// <returns></returns>
        public static Plane Convert(this csMatrix csMatrix)
        {
            // All three axes are converted so that handedness can be checked. For example,
            // X=(1,0,0) and Y=(0,1,0) give the cross product (0,0,1), so Z must equal that within
            // Values.EPS. A Z of (0,0,-1) throws.
            Vector3D X = ConvertToVector(csMatrix.X);
            Vector3D Y = ConvertToVector(csMatrix.Y);
            Vector3D Z = ConvertToVector(csMatrix.Z);
            if (!MathUtil.EqualsWithTolerance(X.CrossProduct(Y), Z, Values.EPS))
                throw new ArithmeticException("De-wrapped plane vectors do not create a right handed coordinate system.");

            // Z is used only for the check. The plane is built from the origin O and the X and Y
            // axes.
            return new Plane(ConvertToPoint(csMatrix.O), ConvertToVector(csMatrix.X), ConvertToVector(csMatrix.Y));
        }
        internal static Arc Convert(this mcsArc mcsArc)
        {

            // Builds an arc model object from a wrapper arc. The start point comes from GetA, the
            // end from GetB and the centre from GetC, and the local coordinate system comes from
            // the arc's matrix.
            Node start = new Node(mcsArc.GetA.ConvertToPoint());
            Node end;

            // For a full circle the end is the very same Node instance as the start, not a second
            // node at the same point.
            if (mcsArc.IsCircle)
                end = start;
            else
                end = new Node(mcsArc.GetB.ConvertToPoint());

            // Converting GetMatrix goes through Convert(csMatrix), so a wrapper matrix that is not
            // right-handed makes this arc conversion throw ArithmeticException.
            var arcProxy = new Arc.CSArcProxy
            {
                LocalCoordsys = new CoordinateSystem(mcsArc.GetMatrix.Convert()),
                Start = start,
                End = end,
                Origo = new Node(mcsArc.GetC.ConvertToPoint())
            };
            arcProxy.InstanceGuid = Guid.NewGuid();
            arcProxy.OwnerGuid = Guid.Empty;  // com object does not know about the polygon
            arcProxy.Clockwise = mcsArc.Clockwise;

            var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.CIRCLEARC, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
            var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(arcProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
            return arcProxy.Deserialize(handler_error);
        }

        /// <summary>
        /// Unlike the arc, a line is constructed directly from its two end points, with no proxy,
        /// no new Guid and no Deserialize step.
        /// </summary>
        internal static Line Convert(this mcsLine mcsEdge)
        {
            return new Line(mcsEdge.GetA.ConvertToPoint(), mcsEdge.GetB.ConvertToPoint());
        }

        /// <summary>
        /// Turns a wrapper edge into a line or an arc. Any other edge type yields null, and the
        /// callers store that null without checking it.
        /// </summary>
        internal static IEdge GetCSModelObjectEdge(mcsEdge mcsEdge)
        {
            // cast to line and construct, cast to arc and construct
            IEdge result = null;
            if (mcsEdge is mcsLine) result = ((mcsLine)mcsEdge).Convert();
            // The arc test runs after the line test, so if a wrapper type matched both, the arc
            // conversion would replace the line result.
            if (mcsEdge is mcsArc) result = ((mcsArc)mcsEdge).Convert();
            return result;
        }

        /// <summary>
        /// Converts one wrapper plate segment, including its edge, thickness, eccentricity and
        /// buckling types. The edge can be null if the wrapper edge is neither a line nor an arc.
        /// </summary>
        internal static SecDraft_PlateSegment Convert(this mcDPSPlateSegment mcDPSPlateSegment)
        {
            var edge = GetCSModelObjectEdge(mcDPSPlateSegment.pEdge);

            var deserializationProxy = new SecDraft_PlateSegment.DeserializationProxy();
            deserializationProxy.InstanceGuid = Guid.NewGuid();
            deserializationProxy.Edge = edge;
            deserializationProxy.Thickness = mcDPSPlateSegment.Thickness;
            deserializationProxy.Eccentricity = EnumUtil.ConvertEnumByName<NorroRex.Constants.PlateEccentricity>(mcDPSPlateSegment.Eccentricity);
            // Each buckling type is converted by name with EnumUtil, keeping the wrapper's order
            // in a new list.
            deserializationProxy.BucklingTypes = mcDPSPlateSegment.BucklingTypes.Select(e => EnumUtil.ConvertEnumByName<NorroRex.Constants.PlateBucklingType>(e)).ToList();

            var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.SECDRAFT_PLATE_SEGMENT, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
            var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(deserializationProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
            return deserializationProxy.Deserialize(handler_error);
        }


        /// <summary>
        /// Builds the section draft that ties the converted Section to its plate segments. It also
        /// stores the drawing origin coordinates.
        /// </summary>
        internal static SecDraft_Section Convert(this mDBSecDraft_Section mDBSecDraft_Section, Section cSSection, IEnumerable<SecDraft_PlateSegment> csSecDraftPlateSegments)
        {
            var deserializationProxy = new SecDraft_Section.DeserializationProxy();
            deserializationProxy.InstanceGuid = Guid.NewGuid();
            deserializationProxy.Section = cSSection;
            deserializationProxy.Type = EnumUtil.ConvertEnumByName<NorroRex.Constants.SecDraft_SectionType>(mDBSecDraft_Section.Type);
            // ToList materializes the incoming sequence once, so the draft keeps its own list in
            // the order the sequence was enumerated.
            deserializationProxy.PlateSegments = csSecDraftPlateSegments.ToList();
            deserializationProxy.DrawingOrigo_X = mDBSecDraft_Section.DrawingOrigo_X;
            deserializationProxy.DrawingOrigo_Y = mDBSecDraft_Section.DrawingOrigo_Y;

            var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.SECDRAFT_SECTION, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
            var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(deserializationProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
            return deserializationProxy.Deserialize(handler_error);
        }

        /// <summary>
        /// Converts a rolled neck by resolving its web and flange wrapper IDs to plate segments
        /// that were already converted.
        /// </summary>
        internal static RolledConnection Convert(this mRolledNeck mRolledNeck, IDictionary<int, SecDraft_PlateSegment> csSecDraftPlateSegments_ByID)
        {
            var deserializationProxy = new RolledConnection.DeserializationProxy();
            deserializationProxy.InstanceGuid = Guid.NewGuid();
            deserializationProxy.Radius = mRolledNeck.Radius;
            // The dictionary indexer throws KeyNotFoundException if the web ID or any flange ID
            // was not converted beforehand. BuildSectionByMacro therefore fills the dictionary
            // before calling this.
            deserializationProxy.Web = csSecDraftPlateSegments_ByID[mRolledNeck.GetWebID()];
            deserializationProxy.Flanges = mRolledNeck.GetFlangeIDs().Select(id => csSecDraftPlateSegments_ByID[id]).ToList();

            var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.SECDRAFT_ROLLED_CONNECTION, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
            var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(deserializationProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
            return deserializationProxy.Deserialize(handler_error);
        }
        /// <summary>
        /// Copies the steel design parameters of a section. These are design codes, buckling
        /// curves, LTB mode, shape, shaping method, tolerance and folding count, each enum
        /// converted by name.
        /// </summary>
        internal static SectionDesignParam_Steel Convert(this mDBSectionDesignParam_Steel mSectionDesignParam_Steel, Section cSSection,
            IDictionary<int, SecDraft_PlateSegment> csSecDraftPlateSegments_ByID)
        {
            var deserializationProxy = new SectionDesignParam_Steel.DeserializationProxy();
            deserializationProxy.InstanceGuid = Guid.NewGuid();
            deserializationProxy.Section = cSSection;
            deserializationProxy.DesignCode_Strength = EnumUtil.ConvertEnumByName<NorroRex.Constants.DesignCode>(mSectionDesignParam_Steel.DesignCode_Strength);
            deserializationProxy.DesignCode_GlobalBuckling = EnumUtil.ConvertEnumByName<NorroRex.Constants.DesignCode>(mSectionDesignParam_Steel.DesignCode_GlobalBuckling);
            deserializationProxy.DesignCode_LocalBuckling = EnumUtil.ConvertEnumByName<NorroRex.Constants.DesignCode>(mSectionDesignParam_Steel.DesignCode_LocalBuckling);
            deserializationProxy.BucklingCurveX = EnumUtil.ConvertEnumByName<NorroRex.Constants.BucklingCurve>(mSectionDesignParam_Steel.BucklingCurveX);
            deserializationProxy.BucklingCurveY = EnumUtil.ConvertEnumByName<NorroRex.Constants.BucklingCurve>(mSectionDesignParam_Steel.BucklingCurveY);
            deserializationProxy.BucklingCurveZ = EnumUtil.ConvertEnumByName<NorroRex.Constants.BucklingCurve>(mSectionDesignParam_Steel.BucklingCurveZ);
            deserializationProxy.BucklingCurveLTB = EnumUtil.ConvertEnumByName<NorroRex.Constants.BucklingCurve>(mSectionDesignParam_Steel.BucklingCurveLTB);
            deserializationProxy.BucklingCurveLTB_Purlin = EnumUtil.ConvertEnumByName<NorroRex.Constants.BucklingCurve>(mSectionDesignParam_Steel.BucklingCurveLTB_Purlin);
            deserializationProxy.LTB_CalcMode = EnumUtil.ConvertEnumByName<NorroRex.Constants.eLTB_CalcMode>(mSectionDesignParam_Steel.LTB_CalcMode);
            deserializationProxy.SectionType = EnumUtil.ConvertEnumByName<NorroRex.Constants.SectionGeometryClosedness>(mSectionDesignParam_Steel.SectionType);
            deserializationProxy.SectionShape = EnumUtil.ConvertEnumByName<NorroRex.Constants.eSectionShape>(mSectionDesignParam_Steel.SectionShape);
            deserializationProxy.ShapingMethod = EnumUtil.ConvertEnumByName<NorroRex.Constants.eShapingMethod>(mSectionDesignParam_Steel.ShapingMethod);
            // Each of the four ID lists is mapped to converted plate segments through the
            // dictionary. An ID missing from it throws, as with the rolled neck.
            deserializationProxy.ShearY_PlateSegmentIDs = mSectionDesignParam_Steel.GetShearY_PlateSegmentIDs().Select(id => csSecDraftPlateSegments_ByID[id]).ToList();
            deserializationProxy.ShearZ_PlateSegmentIDs = mSectionDesignParam_Steel.GetShearZ_PlateSegmentIDs().Select(id => csSecDraftPlateSegments_ByID[id]).ToList();
            deserializationProxy.TopFlangePlateIDs = mSectionDesignParam_Steel.GetTopFlangePlateIDs().Select(id => csSecDraftPlateSegments_ByID[id]).ToList();
            deserializationProxy.BottomFlangePlateIDs = mSectionDesignParam_Steel.GetBottomFlangePlateIDs().Select(id => csSecDraftPlateSegments_ByID[id]).ToList();
            deserializationProxy.Hd = mSectionDesignParam_Steel.Hd;
            deserializationProxy.ThicknessToleranceValue = mSectionDesignParam_Steel.ThicknessToleranceValue;
            deserializationProxy.ThicknessToleranceType = EnumUtil.ConvertEnumByName<NorroRex.Constants.eThicknessToleranceType>(mSectionDesignParam_Steel.ThicknessToleranceType);
            deserializationProxy.NumberOf90DegreeFoldings = mSectionDesignParam_Steel.NumberOf90DegreeFoldings;

            var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.SECTIONDESIGNPARAM_STEEL, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
            var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(deserializationProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
            return deserializationProxy.Deserialize(handler_error);
        }
        /// <summary>
        /// Converts an edge stiffener attached to an already converted plate segment. The plural
        /// wrapper properties Radiuses, Lengths and Angles feed Radius, Length and AngleDeg.
        /// </summary>
        internal static SecDraft_EdgeStiffener Convert(this NorroRex.ManagedWrappers.mEdgeStiffener mEdgeStiffener, SecDraft_PlateSegment plateSegment)
        {
            var deserializationProxy = new SecDraft_EdgeStiffener.DeserializationProxy();
            deserializationProxy.InstanceGuid = Guid.NewGuid();
            deserializationProxy.PlateSegment = plateSegment;
            deserializationProxy.Name = mEdgeStiffener.Name;
            deserializationProxy.BucklingType = EnumUtil.ConvertEnumByName<PlateBucklingType>(mEdgeStiffener.BucklingType);
            deserializationProxy.Type = EnumUtil.ConvertEnumByName<EdgeStiffnerType>(mEdgeStiffener.Type);
            deserializationProxy.Radius = mEdgeStiffener.Radiuses;
            deserializationProxy.Length = mEdgeStiffener.Lengths;
            deserializationProxy.AngleDeg = mEdgeStiffener.Angles;
            // FromA selects the start node of the plate segment's edge, otherwise the end node.
            // This needs plateSegment.Edge to be non-null.
            deserializationProxy.Node = mEdgeStiffener.FromA ? plateSegment.Edge.StartNode : plateSegment.Edge.EndNode;

            var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.SECDRAFT_EDGE_STIFFENER, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
            var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(deserializationProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
            return deserializationProxy.Deserialize(handler_error);
        }

        /// <summary>
        /// Converts an intermediate stiffener on a plate segment. Length feeds Length1 and AlphaDeg
        /// feeds Alpha, and the distance reference end and plate side are converted by name.
        /// </summary>
        internal static SecDraft_IntermediateStiffener Convert(this NorroRex.ManagedWrappers.mIntermediateStiffener mStiff, SecDraft_PlateSegment plateSegment)
        {
            var deserializationProxy = new SecDraft_IntermediateStiffener.DeserializationProxy();
            deserializationProxy.InstanceGuid = Guid.NewGuid();
            deserializationProxy.PlateSegment = plateSegment;
            deserializationProxy.Name = mStiff.Name;
            deserializationProxy.BucklingType = EnumUtil.ConvertEnumByName<PlateBucklingType>(mStiff.BucklingType);
            deserializationProxy.Type = EnumUtil.ConvertEnumByName<IntermediateStiffnerType>(mStiff.Type);
            deserializationProxy.DistanceFrom = EnumUtil.ConvertEnumByName<eEnd>(mStiff.DistanceFrom);
            deserializationProxy.Distance = mStiff.Distance;
            deserializationProxy.PlateSide = EnumUtil.ConvertEnumByName<PlateSide>(mStiff.PlateSideEnum);
            deserializationProxy.Diameter = mStiff.Diameter;
            deserializationProxy.Length1 = mStiff.Length;
            deserializationProxy.Height = mStiff.Height;
            deserializationProxy.Alpha = mStiff.AlphaDeg;
            deserializationProxy.Radius = mStiff.Radius;

            var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.SECDRAFT_INTERMEDIATE_STIFFENER, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
            var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(deserializationProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
            return deserializationProxy.Deserialize(handler_error);
        }

        /// <summary>
        /// Creates a design stiffener directly from values the caller has already resolved, rather
        /// than from a wrapper object. BuildSectionByMacro calls it after all plate segments and
        /// stiffeners exist.
        /// </summary>
        internal static SecDraft_DesignStiffener CreateDesignStiffener(List<IDesignPlateSegment> plateSegments1, List<IDesignPlateSegment> plateSegments2, SecDraft_Section secDraft, SecDraft_PlateSegment supportedPlate, SecDraft_PlateSegment webPlate, float hw, TredMethod tredMethod, double sigmaCr_N, double sigmaCr_M, double k_N, double k_M, DesignStiffenerType type)
        {
            var deserializationProxy = new SecDraft_DesignStiffener.DeserializationProxy();
            deserializationProxy.InstanceGuid = Guid.NewGuid();
            deserializationProxy.SecDraft = secDraft;
            // A null list leaves that proxy property as the proxy initialized it, instead of
            // setting it to null.
            if (plateSegments1 != null) deserializationProxy.PlateSegments1 = plateSegments1;
            if (plateSegments2 != null) deserializationProxy.PlateSegments2 = plateSegments2;
            deserializationProxy.SupportedPlate = supportedPlate;
            deserializationProxy.WebPlate = webPlate;
            deserializationProxy.Hw = hw;
            deserializationProxy.TredMethod = tredMethod;
            deserializationProxy.SigmaCr_N = sigmaCr_N;
            deserializationProxy.SigmaCr_M = sigmaCr_M;
            deserializationProxy.K_N = k_N;
            deserializationProxy.K_M = k_M;
            deserializationProxy.Type = type;

            var actual_desc = new RentaZa.Serialization.Desc.ObjDesc(RentaZa.Serialization.Desc.ObjectType.SECDRAFT_DESIGN_STIFFENER, new List<RentaZa.Serialization.Diff.DynamicDesc.DynamicAttrDesc>());
            var handler_error = new RentaZa.Serialization.Errors.SpecificErrorHandler(deserializationProxy, actual_desc, new RentaZa.Serialization.Errors.BasicErrorHandler());
            return deserializationProxy.Deserialize(handler_error);
        }

        /// <summary>
        /// Converts a wrapper polygon with its holes. Outer edges are converted in the wrapper's
        /// order, and each hole is converted by a recursive call with asHole set.
        /// </summary>
        internal static Polygon Convert(mcsPoly mcsPoly, bool asHole = false)
        {
            // Create the outer border of the polygon
            IList<mcsEdge> edges = mcsPoly.GetEdges();
            var sortableEdges = new List<IEdge>();
            foreach (mcsEdge edge in edges)
            {
                // A wrapper edge that is neither line nor arc adds null here, because
                // GetCSModelObjectEdge returns null for it.
                sortableEdges.Add(GetCSModelObjectEdge(edge));
            }



            // Create the inner holes of the polygon
            IList<mcsPoly> holes = mcsPoly.GetHoles();
            var csPolyHoles = new List<Polygon>();
            foreach (mcsPoly hole in holes)
            {
                // Holes are converted with asHole true, so they are built as hole polygons and
                // checked for nested holes one level down.
                csPolyHoles.Add(Convert(hole, true));
            }
            if (asHole == false)
                return new Polygon(sortableEdges, csPolyHoles, Guid.Empty);
            else
            {
                // Only one level of nesting is accepted. An outer polygon may have holes, but a
                // hole that itself has holes throws.
                if (csPolyHoles.Count != 0)
                    throw new Exception("Polygon holes are not allowed to have further holes in them.");
                else
                    return new Polygon(sortableEdges, POLYGON_type.hole);
            }
        }

        /// <summary>
        /// Builds a section from a macro through the wrapper section creator. It returns null with
        /// a message in problems when geometry fails. When toBeModified is given, that Section is
        /// reloaded instead of a new one being created. The result is also stored on
        /// sectionMacro.Section, and the macro's stiffeners are replaced by converted ones.
        /// </summary>
        public static Section BuildSectionByMacro(SectionMacro sectionMacro, ISteel material, string name, eShapingMethod shapingMethod, out string problems, Section toBeModified = null, SectionType sectionType = SectionType.Steel_StandardMacro, eThicknessToleranceType thTolerance = eThicknessToleranceType.ThicknessTolerance_Normal, string origin = "API", bool createRotatedCopy = false)
        {
            // problems must be initialized before it is passed by ref to
            // mcDPSSectionCreator.Create.
            problems = "";
            var inputStiffeners = new List<ImStiffener>();
            // The macro's stiffeners are translated to wrapper stiffeners by name-converted enums.
            // Null entries are kept as null so that positions still line up with the converted
            // list compared after creation. Any other stiffener type throws
            // NotImplementedException.
            foreach (SecDraft_Stiffener stiffener in sectionMacro.Stiffeners)
            {
                if (stiffener is SecDraft_EdgeStiffener edgeStiffener)
                    inputStiffeners.Add(mEdgeStiffener.Create(edgeStiffener.Name, EnumUtil.ConvertEnumByName<WrappedConstants.EdgeStiffnerType>(edgeStiffener.Type), EnumUtil.ConvertEnumByName<WrappedConstants.PlateBucklingType>(edgeStiffener.BucklingType), edgeStiffener.Radius, edgeStiffener.Length, edgeStiffener.AngleDeg));
                else if (stiffener is SecDraft_IntermediateStiffener intermediateStiffener)
                    inputStiffeners.Add(mIntermediateStiffener.Create(intermediateStiffener.Name, EnumUtil.ConvertEnumByName<WrappedConstants.IntermediateStiffnerType>(intermediateStiffener.Type), EnumUtil.ConvertEnumByName<WrappedConstants.eEnd>(intermediateStiffener.DistanceFrom), intermediateStiffener.Distance, EnumUtil.ConvertEnumByName<WrappedConstants.PlateSide>(intermediateStiffener.PlateSide), intermediateStiffener.Diameter, intermediateStiffener.Length1, intermediateStiffener.Height, intermediateStiffener.Alpha, intermediateStiffener.Radius));
                else if (stiffener == null)
                    inputStiffeners.Add(null);
                else
                    throw new NotImplementedException("this stiffener type is not implemented for managed section creation by macro: " + stiffener.GetType());
            }

            // The material's Fy is passed as a float, and the creator may write messages into
            // problems.
            mcDPSSection dpsSection = mcDPSSectionCreator.Create((int)sectionMacro.SectionMacroCode, sectionMacro.Data, name, EnumUtil.ConvertEnumByName<WrappedConstants.eShapingMethod>(shapingMethod), origin, EnumUtil.ConvertEnumByName<WrappedConstants.SectionType>(sectionType), EnumUtil.ConvertEnumByName<WrappedConstants.eThicknessToleranceType>(thTolerance), createRotatedCopy, (float)material.Fy, ref problems, inputStiffeners);
            // On a null result or a failed geometry check, problems is overwritten with a fixed
            // message, so any text the creator wrote is lost, and null is returned.
            if (dpsSection == null || !dpsSection.IsGeometryCheckSuccesful())
            {
                problems = "General geometric error, usually self intersection.";
                return null;
            }

            // From here on the wrapper section exists, so the model Section is created or reloaded
            // before any of its parts are converted.
            mDBSection mDBSection = dpsSection.GetDBSection();
            Section section;
            // Without a section to modify, a new Section with a new Guid is created. Otherwise the
            // given one is reset and refilled in place.
            if (toBeModified == null)
                section = CreateFromManagedWrapper(mDBSection, material);
            else
            {
                section = toBeModified;
                ResetAndReloadFrom(section, mDBSection, material);
            }
            // The macro is linked to the section already at this point, before the later steps
            // that can still throw or return null.
            sectionMacro.Section = section;

            IList<mcDPSPlateSegment> mPlateSegments = dpsSection.GetPlateSegmentList();
            var plateSegments_ByID = new Dictionary<int, SecDraft_PlateSegment>();
            var designPlateSegments_ByID = new Dictionary<int, IDesignPlateSegment>();
            mDBSecDraft_Section mDBSecDraft = dpsSection.GetDBSecDraft_Section();
            // Plate segments are converted first and indexed by wrapper ID. Rolled necks, design
            // parameters, stiffeners and design stiffeners below all resolve IDs through these
            // dictionaries.
            foreach (mcDPSPlateSegment mPlateSegment in mPlateSegments)
            {
                plateSegments_ByID[mPlateSegment.ID] = Convert(mPlateSegment);
                // The same object is also put into the design-segment map, which later receives
                // stiffeners too. A converted plate segment that is not an IDesignPlateSegment
                // makes this cast throw.
                designPlateSegments_ByID[mPlateSegment.ID] = (IDesignPlateSegment)plateSegments_ByID[mPlateSegment.ID];
            }
            // The draft receives all converted plate segments from the dictionary's values.
            SecDraft_Section secDraft = Convert(mDBSecDraft, section, plateSegments_ByID.Values.AsEnumerable());

            // Each rolled neck is converted and given the macro's owner Guid. The converted object
            // itself is not kept in a local variable.
            foreach (mRolledNeck rolledNeck in dpsSection.GetRolledNeckList())
                Convert(rolledNeck, plateSegments_ByID).SetOwnerGuid(sectionMacro.OwnerGuid, false);

            // The design parameters are converted against the same section and segment map. The
            // return value is not kept here.
            Convert(dpsSection.GetDBSectionDesignParam_Steel(), section, plateSegments_ByID);

            List<ImStiffener> mStiffeners = dpsSection.GetStiffeners();
            var stiffeners = new List<SecDraft_Stiffener>();
            // Converted stiffeners keep the wrapper order, and a null stays null. Wrapper
            // stiffeners of any other type are skipped, which then makes the count check below
            // fail.
            foreach (ImStiffener mStiffener in mStiffeners)
            {
                if (mStiffener == null)
                    stiffeners.Add(null);
                else if (mStiffener is mEdgeStiffener mEdge)
                {
                    stiffeners.Add(Convert(mEdge, plateSegments_ByID[mEdge.PlateSegmentID]));
                    // Stiffeners are registered in the design-segment map under their own wrapper
                    // ID, next to the plate segments. An ID equal to a plate segment ID would
                    // replace that entry.
                    designPlateSegments_ByID[mEdge.GetID()] = (IDesignPlateSegment)stiffeners.Last();
                }
                else if (mStiffener is mIntermediateStiffener mIntermediate)
                {
                    stiffeners.Add(Convert(mIntermediate, plateSegments_ByID[mIntermediate.PlateSegmentID]));
                    designPlateSegments_ByID[mIntermediate.GetID()] = (IDesignPlateSegment)stiffeners.Last();
                }
            }

            // Converted stiffeners replace the macro's stiffeners index by index. For example, a
            // macro with 2 stiffeners and 2 converted ones sets positions 0 and 1. Any other count
            // throws after the section has already been built and linked.
            if (sectionMacro.Stiffeners.Count == stiffeners.Count)
            {
                for (int i = 0; i < stiffeners.Count; i++)
                    sectionMacro.SetStiffenerAt(i, stiffeners[i]);
            }
            else
                throw new Exception("Macro has wrong number of stiffeners: " + stiffeners.Count + " should have: " + sectionMacro.Stiffeners.Count + " on macroCode: " + sectionMacro.SectionMacroCode);

            // Design stiffeners are converted last because their segment lists may refer to plates
            // and stiffeners alike, all of which are in the design-segment map by now.
            List<mDesignStiffener> mDesignStiffeners = dpsSection.GetDesignStiffeners();
            var designStiffeners = new List<SecDraft_DesignStiffener>();
            foreach (mDesignStiffener designStiffener in mDesignStiffeners)
            {
                var plateSegments1 = new List<IDesignPlateSegment>();
                // Each listed ID must be in the design-segment map, otherwise the indexer throws.
                foreach (int id in designStiffener.PlateSegmentIDs1)
                    plateSegments1.Add(designPlateSegments_ByID[id]);
                var plateSegments2 = new List<IDesignPlateSegment>();
                foreach (int id in designStiffener.PlateSegmentIDs2)
                    plateSegments2.Add(designPlateSegments_ByID[id]);

                // The supported plate and the web plate are looked up only among plate segments,
                // and an ID not found there gives null instead of throwing. AutoCalculate is
                // converted by name to TredMethod.
                designStiffeners.Add(CreateDesignStiffener(plateSegments1, plateSegments2, secDraft,
                    plateSegments_ByID.ContainsKey(designStiffener.SupportedPlateID) ? plateSegments_ByID[designStiffener.SupportedPlateID] : null,
                    plateSegments_ByID.ContainsKey(designStiffener.WebPlateID) ? plateSegments_ByID[designStiffener.WebPlateID] : null,
                    designStiffener.Hw, EnumUtil.ConvertEnumByName<TredMethod>(designStiffener.AutoCalculate),
                    designStiffener.SigmaCr_N, designStiffener.SigmaCr_M, designStiffener.K_N, designStiffener.K_M,
                    EnumUtil.ConvertEnumByName<DesignStiffenerType>(designStiffener.Type)));
            }

            // The Steel test comes first, so a material matching both types counts as uncoated. A
            // material that is neither also stays uncoated.
            bool coated = false;
            if (material is Steel)
                coated = false;
            else if (material is CoatedSteel)
                coated = true;

            // The wrapper polygon depends on the coated flag. A missing or null polygon returns
            // null even though the section has already been created and linked to the macro.
            mcsPoly sectionPolygon = dpsSection.GetSectionPolygon(coated);
            if (sectionPolygon == null || sectionPolygon.IsNull)
            {
                problems = "SectionPolygon was null, but there were no apparent geometric errors.";
                return null;
            }

            // The SectionItem is not stored here. TryGetModifiedSection later finds section items
            // through the section's eOwnedBy back references.
            new SectionItem(section, Convert(sectionPolygon, false), material, null);
            // The macro's owner Guid is applied to the finished section, as it was to each rolled
            // neck above.
            section.SetOwnerGuid(sectionMacro.OwnerGuid, true);
            return section;
        }

        /// <summary>
        /// Builds the cross section of a tapered member at a position given by parameter, by
        /// rebuilding a copy of its macro with an interpolated height. It returns false on
        /// unsupported input. Exceptions are swallowed and give false unless swallowExceptions is
        /// false, in which case they are rethrown.
        /// </summary>
        public static bool TryGetModifiedSection(this TaperedMember taperedMember, out Section section, float parameter, bool swallowExceptions = true)
        {
            section = null;
            // Linear interpolation between the end heights, not clamped. For example, with
            // StartHeight 400, EndHeight 200 and parameter 0.25, the height is 400 + (200 - 400) *
            // 0.25 = 350. A parameter outside 0 to 1 extrapolates.
            float height = taperedMember.StartHeight + (taperedMember.EndHeight - taperedMember.StartHeight) * parameter;
            try
            {
                // The macro and the design parameters are found among the holders that reference
                // the beam's section with eOwnedBy, and the first match of each type is used. A
                // missing beam or section makes both null.
                SectionMacro sectionMacro = taperedMember.Beam?.Section?.GetBackRefHoldersWhere<SectionMacro>(eReferenceType.eOwnedBy)?.FirstOrDefault();
                SectionDesignParam_Steel designParam = taperedMember.Beam?.Section?.GetBackRefHoldersWhere<SectionDesignParam_Steel>(eReferenceType.eOwnedBy)?.FirstOrDefault();
                SectionMacro modifiedMacro = null;

                // originalHeight is the macro's current height, which the vertical offset below
                // needs. Macros that GetSectionHeight rejects throw.
                if (!TaperedMember.GetSectionHeight(sectionMacro, out float originalHeight))
                    throw new ApplicationException("Not supported section macro: this macro can not be tapered.");

                // Only five macro types can be tapered. Each is copied with DeepValueCopy and only
                // the copy's height or diameter is changed, leaving the macro attached to the
                // beam's section untouched.
                if (sectionMacro is RolledRHS rolledRHS)
                {
                    RolledRHS copy = rolledRHS.DeepValueCopy();
                    copy.Height = height;
                    modifiedMacro = copy;
                }
                else if (sectionMacro is ColdRHS coldRHS)
                {
                    ColdRHS copy = coldRHS.DeepValueCopy();
                    copy.Height = height;
                    modifiedMacro = copy;
                }
                else if (sectionMacro is WeldedIorH weldedIorH)
                {
                    WeldedIorH copy = weldedIorH.DeepValueCopy();
                    copy.Height = height;
                    modifiedMacro = copy;
                }
                else if (sectionMacro is ColdCHS coldCHS)
                {
                    // For circular hollow sections the interpolated height is applied as the
                    // diameter.
                    ColdCHS copy = coldCHS.DeepValueCopy();
                    copy.Diameter = height;
                    modifiedMacro = copy;
                }
                else if (sectionMacro is RolledCHS rolledCHS)
                {
                    RolledCHS copy = rolledCHS.DeepValueCopy();
                    copy.Diameter = height;
                    modifiedMacro = copy;
                }
                else
                    throw new ApplicationException("Not supported section macro: this macro can not be tapered.");

                // The offset is half the height change. For example, with an original height of
                // 400 and a new height of 350, the offset is (400 - 350) / 2 = 25.
                double offsetY = (originalHeight - height) / 2f;
                // Top keeps the positive offset, Centric resets it to 0 and Bottom negates it, so
                // with the example above the edges move by +25, 0 or -25 in Y. An unknown format
                // throws.
                switch (taperedMember.Format)
                {
                    case TaperingFormat.Top:
                        break;
                    case TaperingFormat.Centric:
                        offsetY = 0d;
                        break;
                    case TaperingFormat.Bottom:
                        offsetY *= -1d;
                        break;
                    default:
                        throw new NotImplementedException("Section Y eccentricity adjustment for tapering format: " + taperedMember.Format + " is not implemented!");
                }

                if (modifiedMacro == null)
                    return false;
                // A non-steel material returns false directly, even when swallowExceptions is
                // false, since no exception is involved.
                if (!(taperedMember.Beam.Section.Material is ISteel steel))
                    return false;

                // The copy's section link is cleared before rebuilding. BuildSectionByMacro
                // assigns the newly built section to the macro it is given.
                modifiedMacro.Section = null;
                // The beam section's name and the design parameters' shaping method are reused. If
                // no design parameters were found, reading ShapingMethod throws
                // NullReferenceException, which the catch below handles.
                section = SectionByMacroBuilder.Instance.BuildSectionByMacro(modifiedMacro, steel, taperedMember.Beam.Section.Name, designParam.ShapingMethod, out string problems, null, SectionType.Steel_StandardMacro, eThicknessToleranceType.ThicknessTolerance_Normal, "API", false);
                // A null result or a section that fails IsValid throws, carrying the builder's
                // problems text.
                if (!(section?.IsValid() ?? false))
                    throw new ApplicationException("Could not create tapered section, problems reported by section builder: " + problems);

                // Every edge of every section item owned by the new section is shifted by offsetY
                // along Y. If this step throws, section is already set even though the method then
                // returns false or rethrows.
                foreach (IEdge edge in section.GetBackRefHoldersWhere<SectionItem>(eReferenceType.eOwnedBy).SelectMany(sectionItem => sectionItem.Polygon.Edges))
                    edge.Translate(0d, offsetY, 0d);
            }
            catch (Exception)
            {
                // Only here does swallowExceptions matter. With it false, the original exception
                // is rethrown with its stack trace preserved by the bare throw.
                if (swallowExceptions)
                    return false;
                throw;
            }
            return true;
        }
    }
}
