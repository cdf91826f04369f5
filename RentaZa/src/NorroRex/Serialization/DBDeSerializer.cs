/*
 * Reads stored model records back into Link, Beam, LoadGroup, LoadCase, SurfaceLoad,
 * LoadCombination and LoadCombItem objects. Every method follows the same path. It creates the
 * type's DeserializationProxy and wraps it, with the schema and the caller's BasicErrorHandler, in
 * a SpecificErrorHandler. It then walks schema.AttrDescList and reads one value from the
 * ICSDBReader into a matching proxy field for each attribute descriptor. Attributes without a case
 * of their own fall through to a shared common-attribute helper. Only after the loop does
 * proxy.Deserialize(catcher) produce the returned object, and fields whose attribute the schema
 * does not list are never assigned.
 */
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.Calculation.Analysis;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization.CSDBDeserialization;
using RentaZa.Serialization;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Errors;
using System;
using System.Linq;
using System.Text;

namespace NorroRex.Serialization
{
    public partial class DBDeSerializer
    {
        /// <summary>
        /// Deserializes a pre-2.4.0 version Link
        /// </summary>
        private static Link DeserializeLinkPre_2_4_0(CSDBDeserialization.ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            // The proxy only gathers values as they are read; the Link itself is produced by the
            // Deserialize call after the loop, once every listed attribute has been visited.
            Link.DeserializationProxy tmpLink = new Link.DeserializationProxy();           

            // The catcher ties problems to this proxy and schema and forwards them to
            // errorHandler. It is passed to every object and enum read and to the layered
            // common-attribute helper, but not to the string, int or double reads.
            SpecificErrorHandler catcher = new SpecificErrorHandler(tmpLink, schema, errorHandler);

            // The loop is driven by the schema's descriptor list, not by a fixed field list, so
            // only attributes the stored record describes are read, and in the order the schema
            // lists them.
            foreach (DynamicAttrDesc attrDesc in schema.AttrDescList)
            {
                AttributeName att = attrDesc.AttributeName;
                switch (att)
                {
                    case AttributeName.LINK_Name:
                        tmpLink.Name = reader.GetString(attrDesc);
                        break;
                    case AttributeName.LINK_ReleaseID:
                        // Reference attributes are resolved through GetObject with the expected
                        // target type.
                        tmpLink.Release = reader.GetObject<Release>(attrDesc, catcher);
                        break;
                    case AttributeName.LINK_LinkA:
                        // The two link ends and their reference edges are separate attributes, A
                        // and B, each read on its own.
                        tmpLink.LinkA = reader.GetObject<ModelObjectWithLayer>(attrDesc, catcher);
                        break;
                    case AttributeName.LINK_LinkB:
                        tmpLink.LinkB = reader.GetObject<ModelObjectWithLayer>(attrDesc, catcher);
                        break;     
                    case AttributeName.LINK_LinkARefEdge:
                        tmpLink.LinkARefEdge = reader.GetObject<IEdge>(attrDesc, catcher);
                        break;
                    case AttributeName.LINK_LinkBRefEdge:
                        tmpLink.LinkBRefEdge = reader.GetObject<IEdge>(attrDesc, catcher);
                        break;
                    case AttributeName.LINK_MatrixID:
                        // The MatrixID attribute supplies the link's local coordinate system
                        // rather than a raw matrix.
                        tmpLink.LocalCoordSys = reader.GetObject<CoordinateSystem>(attrDesc, catcher);
                        break;
                    case AttributeName.LINK_LinkType:
                        // convert int coming from DB to proper enum value
                        int linkTypeInt = reader.GetInt32(attrDesc);
                        // Stored 0 and 1 are mapped by name to Point and Line instead of being
                        // cast, so those two numbers keep their meaning whatever numbers eLinkType
                        // gives its members. Any other integer, for example 2, is cast straight to
                        // eLinkType, and nothing here checks that it names a defined member.
                        tmpLink.LinkType =
                            linkTypeInt == 0
                            ? eLinkType.Point
                            : linkTypeInt == 1
                                ? eLinkType.Line
                                : (eLinkType)linkTypeInt;
                        break;
                    case AttributeName.LINK_Rotation:
                        tmpLink.RotationDeg = reader.GetDouble(attrDesc);
                        break;
                    case AttributeName.LINK_InterfacePos:
                        // The stored double is cast to UnitRatio before it is assigned to
                        // InterfacePosition.
                        tmpLink.InterfacePosition = (UnitRatio)reader.GetDouble(attrDesc);
                        break;
                    default:
                        // Unlike the other readers here, Link falls back to the layered
                        // common-attribute helper, typed with Link, and passes the catcher along.
                        DeserializeLayeredCommonAttribs<Link>(reader, tmpLink, attrDesc, catcher);
                        break;
                }
            }

            // All attribute values are on the proxy at this point, so the final Link is built once
            // from the complete set.
            return tmpLink.Deserialize(catcher);
        }

        /// <summary>
        /// Deserializes a non-pre-4.0 version beam
        /// </summary>
        private static Beam DeserializeCSBeam(CSDBDeserialization.ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            // Same proxy-and-catcher pattern as the link reader. This variant handles an explicit
            // FE_Type attribute, while DeserializeCSBeam_Pre_4_0_0 takes the element type from
            // Resistance. The other cases are duplicated between the two, so a change to one
            // usually needs the same change in the other.
            var tmp = new Beam.DeserializationProxy();
            SpecificErrorHandler catcher = new SpecificErrorHandler(tmp, schema, errorHandler);

            foreach (DynamicAttrDesc attrDesc in schema.AttrDescList)
            {
                switch (attrDesc.AttributeName)
                {
                    case AttributeName.STRUCTURAL_MEMBER_MatrixID:
                        // The MatrixID attribute resolves to a CoordinateSystem stored in the
                        // proxy's Matrix field.
                        tmp.Matrix = reader.GetObject<CoordinateSystem>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Name:
                        tmp.Name = reader.GetString(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_EdgeID:
                        tmp.Edge = reader.GetObject<IEdge>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_SectionID:
                        tmp.Section = reader.GetObject<Section>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_ReleaseID_A:
                        tmp.ReleaseStart = reader.GetObject<Release>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_ReleaseID_B:
                        tmp.ReleaseEnd = reader.GetObject<Release>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GroupID:
                        tmp.StructuralGroup = reader.GetObject<StructuralGroup>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_EccType:
                        // The eccentricity type goes through GetEnum with the catcher, while the
                        // three eccentricity values below are plain float reads.
                        tmp.EccType = reader.GetEnum<eEccType>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_Y:
                        tmp.Eccentricity_Y = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_Z:
                        tmp.Eccentricity_Z = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_D:
                        // The stored value goes through MathUtil.DegToRad before it is kept in
                        // Direction_Rad, so the proxy holds the converted value, not the stored
                        // one.
                        tmp.Direction_Rad = MathUtil.DegToRad((float)reader.GetFloat(attrDesc));
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Convergence:
                        // The Convergence attribute is stored as the member's FiniteElementCount.
                        tmp.FiniteElementCount = reader.GetInt32(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GeomImpV:
                        // GeomImpV and GeomImpW feed BowImperfectionY and BowImperfectionZ
                        // respectively.
                        tmp.BowImperfectionY = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GeomImpW:
                        tmp.BowImperfectionZ = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_FE_Type:
                        // FE_Type is read directly as eFE_Type_7dofElem. This reader has no
                        // Resistance case, so such an attribute would go to
                        // DeserializeCommonAttribs.
                        tmp.FiniteElementType = reader.GetEnum<eFE_Type_7dofElem>(attrDesc, catcher);
                        break;
                    default:
                        // Common attributes are read here without the catcher, unlike the Link
                        // path.
                        DeserializeCommonAttribs(reader, tmp, attrDesc);
                        break;
                }
            }
            return tmp.Deserialize(catcher);
        }

        /// <summary>
        /// Deserialize a pre-4.0.0 version beam
        /// </summary>
        private static Beam DeserializeCSBeam_Pre_4_0_0(CSDBDeserialization.ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            // Matches DeserializeCSBeam case for case, except that it has no FE_Type case and
            // derives FiniteElementType from the Resistance attribute.
            var tmp = new Beam.DeserializationProxy();
            SpecificErrorHandler catcher = new SpecificErrorHandler(tmp, schema, errorHandler);

            foreach (DynamicAttrDesc attrDesc in schema.AttrDescList)
            {
                switch (attrDesc.AttributeName)
                {
                    case AttributeName.STRUCTURAL_MEMBER_MatrixID:
                        tmp.Matrix = reader.GetObject<CoordinateSystem>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Name:
                        tmp.Name = reader.GetString(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_EdgeID:
                        tmp.Edge = reader.GetObject<IEdge>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_SectionID:
                        tmp.Section = reader.GetObject<Section>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_ReleaseID_A:
                        tmp.ReleaseStart = reader.GetObject<Release>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_ReleaseID_B:
                        tmp.ReleaseEnd = reader.GetObject<Release>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GroupID:
                        tmp.StructuralGroup = reader.GetObject<StructuralGroup>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_EccType:
                        tmp.EccType = reader.GetEnum<eEccType>(attrDesc, catcher);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_Y:
                        tmp.Eccentricity_Y = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_Z:
                        tmp.Eccentricity_Z = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Eccentricity_D:
                        tmp.Direction_Rad = MathUtil.DegToRad((float)reader.GetFloat(attrDesc));
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_Convergence:
                        tmp.FiniteElementCount = reader.GetInt32(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GeomImpV:
                        tmp.BowImperfectionY = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.STRUCTURAL_MEMBER_GeomImpW:
                        tmp.BowImperfectionZ = (float)reader.GetFloat(attrDesc);
                        break;

                    case AttributeName.STRUCTURAL_MEMBER_Resistance:
                        // The stored eLineFiniteElement is translated: Beam_column_warping becomes
                        // FE_Type_7dofElem, Beam_column becomes FE_Type_6dofElem and Tension_bar
                        // becomes FE_Type_TensionBar. Any other value matches no inner case, so
                        // FiniteElementType keeps whatever the proxy already held.
                        switch (reader.GetEnum<eLineFiniteElement>(attrDesc, catcher))
                        {
                            case eLineFiniteElement.Beam_column_warping:
                                tmp.FiniteElementType = eFE_Type_7dofElem.FE_Type_7dofElem; break;
                            case eLineFiniteElement.Beam_column:
                                tmp.FiniteElementType = eFE_Type_7dofElem.FE_Type_6dofElem; break;
                            case eLineFiniteElement.Tension_bar:
                                tmp.FiniteElementType = eFE_Type_7dofElem.FE_Type_TensionBar; break;
                        }
                        // This break ends the outer Resistance case; the inner switch's breaks
                        // only leave the inner switch.
                        break;
                    default:
                        DeserializeCommonAttribs(reader, tmp, attrDesc);
                        break;
                }
            }
            return tmp.Deserialize(catcher);
        }

        /// <summary>
        /// Deserializes a LoadGroup object from file
        /// </summary>
        private static LoadGroupData.LoadGroup DeserializeLoadGroup(CSDBDeserialization.ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            // Builds a LoadGroupData.LoadGroup through LoadGroupData's own proxy type, using the
            // same schema-driven loop.
            LoadGroupData.DeserializationProxy tmp = new LoadGroupData.DeserializationProxy();
            SpecificErrorHandler catcher = new SpecificErrorHandler(tmp, schema, errorHandler);


            foreach (DynamicAttrDesc attrDesc in schema.AttrDescList)
            {
                switch (attrDesc.AttributeName)
                {
                    case AttributeName.LOADGROUP_Name:
                        tmp.Name = reader.GetString(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_LoadGroupType:
                        tmp.LoadGroupType = reader.GetEnum<eLoadGroupType>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADGROUP_Factor_0:
                        // The four factors are read separately into Factor0 to Factor3, each cast
                        // to float.
                        tmp.Factor0 = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_Factor_1:
                        tmp.Factor1 = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_Factor_2:
                        tmp.Factor2 = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_Factor_3:
                        tmp.Factor3 = (float)reader.GetFloat(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_CombinableAccidental:
                        // The combinable and live-load flags are read as plain booleans without
                        // the catcher.
                        tmp.CombinableAccidental = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_CombinableCases:
                        tmp.CombinableCases = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_LiveLoadLimit:
                        tmp.LiveLoadLimit = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_FloodZone:
                        // FloodZone is read with the eLoadGroupType enum, the same type as
                        // LoadGroupType. It passes eLoadGroupType.LGType_Invalid as the extra
                        // GetEnum argument, which the two-argument reads of LoadGroupType and
                        // EQ_Type do not supply.
                        tmp.FloodZone = reader.GetEnum<eLoadGroupType>(attrDesc, catcher, eLoadGroupType.LGType_Invalid);
                        break;
                    case AttributeName.LOADGROUP_EQ_Type:
                        tmp.EQ_Type = reader.GetEnum<eLG_EQType>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADGROUP_EQ_EffectID:
                        // The earthquake effect is resolved as a plain ModelObject reference, not
                        // as a narrower type.
                        tmp.EQ_Effect = reader.GetObject<ModelObject>(attrDesc, catcher);
                        break;
                    //fire fire start
                    case AttributeName.LOADGROUP_Fire_Expansion:
                        tmp.Fire_Expansion = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADGROUP_Fire_CombinationFacQ1:
                        // Like FloodZone, this enum read supplies an explicit INVALID value as its
                        // extra argument.
                        tmp.FireCombinationFacQ1 = reader.GetEnum<eFireCombinationFacQ1>(attrDesc, catcher, eFireCombinationFacQ1.INVALID);
                        break;
                    //fire fire end
                    default:
                        DeserializeCommonAttribs(reader, tmp, attrDesc);
                        break;
                }
            }
            return tmp.Deserialize(catcher);
        }

        /// <summary>
        /// Builds a LoadCase from its stored attributes with the same proxy, catcher and schema
        /// loop as the other readers.
        /// </summary>
        private static LoadCase DeserializeLoadCase(CSDBDeserialization.ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            LoadCase.DeserializationProxy tmp = new LoadCase.DeserializationProxy();
            SpecificErrorHandler catcher = new SpecificErrorHandler(tmp, schema, errorHandler);


            foreach (DynamicAttrDesc attrDesc in schema.AttrDescList)
            {
                switch (attrDesc.AttributeName)
                {
                    case AttributeName.StyleID:
                        // StyleID has its own case here, so the style reference is resolved with
                        // the catcher rather than left to DeserializeCommonAttribs.
                        tmp.Style = reader.GetObject<Style>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADCASE_Name:
                        tmp.Name = reader.GetString(attrDesc);
                        break;
                    case AttributeName.LOADCASE_LoadGroupID:
                        // The load group reference resolves to a LoadGroupData.LoadGroup, the type
                        // DeserializeLoadGroup returns.
                        tmp.LoadGroup = reader.GetObject<LoadGroupData.LoadGroup>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADCASE_AnalysisResultsID:
                        // AnalysisResultsID resolves to a ResultSettings object, the same way
                        // LoadCombination reads its own results attribute.
                        tmp.ResultSettings = reader.GetObject<ResultSettings>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADCASE_ConvertToMass:
                        tmp.ConvertToMass = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCASE_CanBeFavourable:
                        tmp.CanBeFavourable = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCASE_NotMainInTransientCmb:
                        tmp.NotMainInTransientComb = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCASE_NotMainInAccidentalCmb:
                        tmp.NotMainInAccidentalComb = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCASE_Direction:
                        // Direction passes eDirection.INVALID as the extra GetEnum argument.
                        tmp.Direction = reader.GetEnum<eDirection>(attrDesc, catcher, eDirection.INVALID);
                        break;
                    case AttributeName.LOADCASE_Calculate:
                        tmp.Calculate = reader.GetBool(attrDesc);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, tmp, attrDesc);
                        break;
                }
            }
            return tmp.Deserialize(catcher);
        }        

        /// <summary>
        /// Deserializes a plate load object
        /// </summary>
        private static SurfaceLoad DeserializePlateLoad(CSDBDeserialization.ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            // Produces a SurfaceLoad. The proxy's Type uses its own nested SurfaceLoadType enum,
            // read with the catcher.
            SurfaceLoad.DeserializationProxy tmp = new SurfaceLoad.DeserializationProxy();
            SpecificErrorHandler catcher = new SpecificErrorHandler(tmp, schema, errorHandler);
            
            foreach (DynamicAttrDesc attrDesc in schema.AttrDescList)
            {
                switch (attrDesc.AttributeName)
                {
                    case AttributeName.PLATEFORCE_Type:
                        tmp.Type = reader.GetEnum<SurfaceLoad.DeserializationProxy.SurfaceLoadType>(attrDesc, catcher);
                        break;
                    case AttributeName.PLATEFORCE_Name:
                        tmp.Name = reader.GetString(attrDesc);
                        break;
                    case AttributeName.PLATEFORCE_PolygonID:
                        tmp.Polygon = reader.GetObject<Polygon>(attrDesc, catcher);
                        break;
                    case AttributeName.PLATEFORCE_MatrixID:
                        tmp.LocalCoordSys = reader.GetObject<CoordinateSystem>(attrDesc, catcher);
                        break;
                    case AttributeName.PLATEFORCE_ForceOnID:
                        // ForceOnID resolves to whatever ISurfaceLoadBearing object the load is
                        // placed on.
                        tmp.LoadBearingObject = reader.GetObject<ISurfaceLoadBearing>(attrDesc, catcher);
                        break;
                    case AttributeName.PLATEFORCE_LoadCaseID:
                        tmp.LoadCase = reader.GetObject<LoadCase>(attrDesc, catcher);
                        break;

                    case AttributeName.PLATEFORCE_DirType:
                        // DirType is cast from a raw integer rather than read with GetEnum, so it
                        // does not go through the catcher. Any stored integer is assigned as it
                        // is, whether or not eLoadDirectionType defines it.
                        tmp.DirectionType = (eLoadDirectionType)reader.GetInt32(attrDesc);
                        break;

                    case AttributeName.PLATEFORCE_X:
                        // X, Y and Z are read as doubles into three separate proxy fields.
                        tmp.X = reader.GetDouble(attrDesc);
                        break;
                    case AttributeName.PLATEFORCE_Y:
                        tmp.Y = reader.GetDouble(attrDesc);
                        break;
                    case AttributeName.PLATEFORCE_Z:
                        tmp.Z = reader.GetDouble(attrDesc);
                        break;
                    case AttributeName.PLATEFORCE_MulFac:
                        tmp.Multiplier = reader.GetDouble(attrDesc); break;

                    case AttributeName.PLATEFORCE_DistType:
                        // DistType is read into the proxy's Direction field as an
                        // eLinearityDirection, while LoadDir below is read as an eAxis.
                        tmp.Direction = reader.GetEnum<eLinearityDirection>(attrDesc, catcher); break;
                    case AttributeName.PLATEFORCE_LoadDir:
                        tmp.LoadDirection = reader.GetEnum<eAxis>(attrDesc, catcher); break;

                    // Not all point loads have 3 point objects
                    case AttributeName.PLATEFORCE_PointID_1:
                        // Because the loop only visits attributes the schema lists, a record with
                        // fewer points leaves the remaining Point fields unassigned, and likewise
                        // for the load values.
                        tmp.Point1 = reader.GetObject<Node>(attrDesc, catcher); break;
                    case AttributeName.PLATEFORCE_PointID_2:
                        tmp.Point2 = reader.GetObject<Node>(attrDesc, catcher); break;
                    case AttributeName.PLATEFORCE_PointID_3:
                        tmp.Point3 = reader.GetObject<Node>(attrDesc, catcher); break;

                    case AttributeName.PLATEFORCE_LoadValue_1:
                        // Load1 to Load3 take GetFloat results without the float cast used in the
                        // beam and load-group readers.
                        tmp.Load1 = reader.GetFloat(attrDesc); break;
                    case AttributeName.PLATEFORCE_LoadValue_2:
                        tmp.Load2 = reader.GetFloat(attrDesc); break;
                    case AttributeName.PLATEFORCE_LoadValue_3:
                        tmp.Load3 = reader.GetFloat(attrDesc); break;
                    default:
                        DeserializeCommonAttribs(reader, tmp, attrDesc);
                        break;
                }
            }
            return tmp.Deserialize(catcher);
        }

        /// <summary>
        /// Builds a LoadCombination from its stored flags, counts and references using the shared
        /// proxy and schema loop.
        /// </summary>
        private static LoadCombination DeserializeLoadCombination(CSDBDeserialization.ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            LoadCombination.DeserializationProxy tmp = new LoadCombination.DeserializationProxy();
            SpecificErrorHandler catcher = new SpecificErrorHandler(tmp, schema, errorHandler);

            foreach (DynamicAttrDesc attrDesc in schema.AttrDescList)
            {
                switch (attrDesc.AttributeName)
                {
                    case AttributeName.LOADCOMBINATION_Name:
                        tmp.Name = reader.GetString(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_Type:
                        tmp.Type = reader.GetEnum<LoadCombinationType>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADCOMBINATION_Generated:
                        // Most attributes of a combination are boolean switches, each read with
                        // GetBool into a proxy field of the same name.
                        tmp.Generated = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_Calculate:
                        tmp.Calculate = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_FirstOrder:
                        tmp.FirstOrder = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_SecondOrder:
                        tmp.SecondOrder = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_Stability:
                        tmp.Stability = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_EigenValue:
                        tmp.EigenValue = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_DynamicEigenValue:
                        tmp.DynamicEigenValue = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_BucklingSensitivity:
                        tmp.BucklingSensitivity = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_ImperfectionSensitivity:
                        tmp.ImperfectionSensitivity = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_EigenValueNum:
                        // EigenValueNum, DynamicEigenValueNum and BucklingInx are the integer
                        // attributes, read with GetInt32 and not range-checked here.
                        tmp.EigenValueNum = reader.GetInt32(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_DynamicEigenValueNum:
                        tmp.DynamicEigenValueNum = reader.GetInt32(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_ConStiffness:
                        tmp.ConStiffness = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_ConSjIniOrSjSd:
                        tmp.ConSjIniOrSjSd = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_BucklingInx:
                        tmp.BucklingInx = reader.GetInt32(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_GeneratedEQRes:
                        tmp.GeneratedEQRes = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_NotionalLoad:
                        tmp.NotionalLoad = reader.GetBool(attrDesc);
                        break;
                    case AttributeName.LOADCOMBINATION_NotionalLoadDir:
                        // NotionalLoadDir, like Type, uses the two-argument GetEnum form.
                        tmp.NotionalLoadDir = reader.GetEnum<NotionalLoadDir>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADCOMBINATION_AnalysisResultsID:
                        tmp.ResultSettings = reader.GetObject<ResultSettings>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADCOMBINATION_OperationalLevel:
                        // OperationalLevel passes OperationalLevel.Unset as the extra GetEnum
                        // argument.
                        tmp.OperationalLevel = reader.GetEnum<OperationalLevel>(attrDesc, catcher, OperationalLevel.Unset);
                        break;
                    case AttributeName.LOADCOMBINATION_UseEffectiveSectionProperties:
                        tmp.UseEffectiveSectionProperties = reader.GetBool(attrDesc);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, tmp, attrDesc);
                        break;
                }
            }
            return tmp.Deserialize(catcher);
        }

        /// <summary>
        /// Reads one entry of a load combination, linking a LoadCase to a LoadCombination and
        /// storing a double Modifier.
        /// </summary>
        private static LoadCombItem DeserializeLoadCombItem(CSDBDeserialization.ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            LoadCombItem.DeserializationProxy tmp = new LoadCombItem.DeserializationProxy();
            SpecificErrorHandler catcher = new SpecificErrorHandler(tmp, schema, errorHandler);

            foreach (DynamicAttrDesc attrDesc in schema.AttrDescList)
            {
                switch (attrDesc.AttributeName)
                {
                    case AttributeName.LOADCOMBITEM_LoadCaseID:
                        // Both references are read with the catcher, so problems resolving either
                        // are reported with this proxy and schema.
                        tmp.LoadCase = reader.GetObject<LoadCase>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADCOMBITEM_LoadCombID:
                        tmp.LoadCombination = reader.GetObject<LoadCombination>(attrDesc, catcher);
                        break;
                    case AttributeName.LOADCOMBITEM_Modifier:
                        tmp.Modifier = reader.GetDouble(attrDesc);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, tmp, attrDesc);
                        break;
                }
            }
            // Returns whatever the proxy builds from the case, combination and modifier gathered
            // above.
            return tmp.Deserialize(catcher);
        }

    }
}
