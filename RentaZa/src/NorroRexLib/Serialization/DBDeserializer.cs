/*
 * Builds structural and section model objects from stored records: arcs, section macros, plate
 * segments, intermediate and edge stiffeners, steel section design parameters, releases and
 * supports. Each method follows the same path. It creates the type's proxy and wraps the caller's
 * BasicErrorHandler in a SpecificErrorHandler bound to that proxy and schema. It then walks
 * schema.AttrDescList in its stored order and, for each attribute name, pulls one value, list or
 * object reference from the ICSDBReader into a proxy field. Names with no case fall through to the
 * class's common-attribute helpers. Only after the loop does proxy.Deserialize turn the filled
 * proxy into the returned object, so a half-read object is never handed back.
 */
using System;
using NorroRex.Constants;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization.CSDBDeserialization;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Errors;

namespace NorroRex.Serialization
{
    /// <summary>
    /// Deserialization algorithm. 
    /// </summary>
    public partial class DBDeSerializer
    {
        /// <summary>
        /// Reads one arc record. The schema decides which attributes are read and in which
        /// sequence. An attribute missing from the schema leaves its proxy field at whatever value
        /// the proxy was constructed with.
        /// </summary>
        public static Arc DeserializeCSArc(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            // Values are gathered on the proxy, not on an Arc; the Arc itself only comes into
            // being when proxy.Deserialize runs after the loop.
            var proxy = new Arc.CSArcProxy();

            // This one handler instance goes to every reference, enum and common-attribute read
            // below and to the final Deserialize call, so reading and construction report through
            // the same proxy-and-schema context.
            var specificErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

            // Deserialize all given attributes
            foreach (var attribDesc in schema.AttrDescList)
            {
                // Every attribute triggers exactly one reader call, either a named case or the
                // default. If the schema lists a name twice, its case runs twice, and for scalar
                // fields the second read overwrites the first.
                switch (attribDesc.AttributeName)
                {
                    case AttributeName.CIRCLEARC_A:
                        {
                            // CIRCLEARC_A, _B and _C map to Start, End and Origo in that order;
                            // each is read as a Node object with the specific handler passed
                            // along.
                            proxy.Start = reader.GetObject<Node>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.CIRCLEARC_B:
                        {
                            proxy.End = reader.GetObject<Node>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.CIRCLEARC_C:
                        {
                            proxy.Origo = reader.GetObject<Node>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.CIRCLEARC_MatrixID:
                        {
                            // The matrix ID attribute is read as a CoordinateSystem object and
                            // stored as the arc's local coordinate system.
                            proxy.LocalCoordsys = reader.GetObject<CoordinateSystem>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.CIRCLEARC_Clockwise:
                        {
                            // In this file the error handler goes only to object, enum and layered
                            // common reads; GetBool, GetFloat, GetString, GetInt32 and
                            // GetFloatList are called without it.
                            proxy.Clockwise = reader.GetBool(attribDesc);
                            break;
                        }
                    default:
                        {
                            // Unmatched arc attributes go to the layered variant of the common
                            // helper, which, unlike DeserializeCommonAttribs used by every other
                            // method here, also receives the specific error handler.
                            DeserializeLayeredCommonAttribs(reader, proxy, attribDesc, specificErrorHandler);
                            break;
                        }
                }
            }

            // Construction happens once, after every schema attribute has been consumed, so Start,
            // End, Origo, LocalCoordsys and Clockwise are all either read or still at their
            // initial values when the Arc is built.
            return proxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Reads a section macro: a macro code, its float data, the Section it belongs to and the
        /// stiffeners it lists.
        /// </summary>
        public static SectionMacro DeserializeSectionMacro(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SectionMacro.SectionMacroProxy();

            var specificErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

            // Deserialize all given attributes
            foreach (var attribDesc in schema.AttrDescList)
            {
                switch (attribDesc.AttributeName)
                {
                    case AttributeName.SECTIONMACRO_Data:
                        {
                            // GetFloatList calls the lambda once per element, appending to
                            // SectionMacroData in the order the reader delivers them; unlike
                            // scalar fields, a repeated attribute adds a second run of values
                            // instead of replacing the first.
                            reader.GetFloatList(attribDesc, element => proxy.SectionMacroData.Add(element));
                            break;
                        }
                    case AttributeName.SECTIONMACRO_Macro:
                        {
                            // The code arrives as a 32-bit integer and is cast directly to
                            // SectionMacroCode; a C# cast does not check that the integer matches
                            // a defined member, while the other enum fields in this file are
                            // decoded through GetEnum with the error handler.
                            proxy.SecMacroCode = (SectionMacroCode)reader.GetInt32(attribDesc);
                            break;
                        }
                    case AttributeName.SECTIONMACRO_SectionID:
                        {
                            proxy.Section = reader.GetObject<Section>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONMACRO_StiffenerIDs:
                        {
                            // GetObjectList delivers each SecDraft_Stiffener object to the lambda,
                            // which appends it to Stiffeners, so the list keeps the reader's
                            // order.
                            reader.GetObjectList<SecDraft_Stiffener>(attribDesc, element => proxy.Stiffeners.Add(element), specificErrorHandler);
                            break;
                        }
                    default:
                        {
                            // For not optional attributes finished so far, like "Record counter" and "Chain counter"
                            DeserializeCommonAttribs(reader, proxy, attribDesc);
                            break;
                        }
                }
            }

            // Builds the SectionMacro from the filled proxy, using the same handler that the
            // object reads above reported through.
            return proxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Reads a plate segment: its edge, thickness, eccentricity and buckling types. The two
        /// stiffener readers below refer to such segments through their PlateSegmentID attributes,
        /// read as SecDraft_PlateSegment objects.
        /// </summary>
        public static SecDraft_PlateSegment DeserializeSecDraftPlateSegment(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SecDraft_PlateSegment.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

            // Deserialize all given attributes
            foreach (var attribDesc in schema.AttrDescList)
            {
                switch (attribDesc.AttributeName)
                {
                    case AttributeName.SECDRAFT_PLATESEGMENT_EdgeID:
                        {
                            // The edge is requested as the IEdge interface rather than a concrete
                            // geometry type, so any stored object the reader can return as an
                            // IEdge is accepted here.
                            proxy.Edge = reader.GetObject<IEdge>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_PLATESEGMENT_Thickness:
                        {
                            // Thickness is taken as a raw float; this method applies no range
                            // check to it.
                            proxy.Thickness = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_PLATESEGMENT_Eccentricity:
                        {
                            // Eccentricity is decoded as a PlateEccentricity through GetEnum, with
                            // the specific handler passed along for that decode.
                            proxy.Eccentricity = reader.GetEnum<PlateEccentricity>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_PLATESEGMENT_BucklingTypes:
                        {
                            // Each buckling type is decoded as a PlateBucklingType and appended,
                            // so one segment can carry several buckling types, kept in the order
                            // read.
                            reader.GetEnumList<PlateBucklingType>(attribDesc, element => proxy.BucklingTypes.Add(element), specificErrorHandler);
                            break;
                        }
                    default:
                        {
                            // For not optional attributes finished so far, like "Record counter" and "Chain counter"
                            DeserializeCommonAttribs(reader, proxy, attribDesc);
                            break;
                        }
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Reads an intermediate stiffener on a plate segment. Its placement comes from the
        /// DistanceFrom enum together with the Distance float, and its shape from Type plus the
        /// float dimension fields.
        /// </summary>
        public static SecDraft_IntermediateStiffener DeserializeSecDraftIntermediateStiffener(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SecDraft_IntermediateStiffener.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

            // Deserialize all given attributes
            foreach (var attribDesc in schema.AttrDescList)
            {
                switch (attribDesc.AttributeName)
                {
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Name:
                        {
                            // Name is read as a plain string, without the error handler.
                            proxy.Name = reader.GetString(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_PlateSegmentID:
                        {
                            // The segment is read as a SecDraft_PlateSegment object, the type
                            // DeserializeSecDraftPlateSegment returns.
                            proxy.PlateSegment = reader.GetObject<SecDraft_PlateSegment>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_DistanceFromEnd:
                        {
                            // DistanceFrom is decoded as eEnd, and PlateSide below as PlateSide;
                            // both go through GetEnum with the specific handler.
                            proxy.DistanceFrom = reader.GetEnum<eEnd>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Distance:
                        {
                            proxy.Distance = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_PlateSide:
                        {
                            proxy.PlateSide = reader.GetEnum<PlateSide>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Type:
                        {
                            // Type is decoded as IntermediateStiffnerType, but Diameter, Length1,
                            // Length2, Height, Alpha and Radius are each read whenever the schema
                            // lists them, whatever Type holds, so every listed dimension is stored
                            // regardless of type.
                            proxy.Type = reader.GetEnum<IntermediateStiffnerType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Diameter:
                        {
                            proxy.Diameter = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Length1:
                        {
                            proxy.Length1 = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Length2:
                        {
                            proxy.Length2 = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Height:
                        {
                            proxy.Height = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Alpha:
                        {
                            proxy.Alpha = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_Radius:
                        {
                            proxy.Radius = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_INTERMEDIATE_STIFFENER_BucklingType:
                        {
                            // This stiffener holds a single PlateBucklingType, whereas a plate
                            // segment holds a list of them.
                            proxy.BucklingType = reader.GetEnum<PlateBucklingType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    default:
                        {
                            // For not optional attributes finished so far, like "Record counter" and "Chain counter"
                            DeserializeCommonAttribs(reader, proxy, attribDesc);
                            break;
                        }
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Reads an edge stiffener: the plate segment and node it is attached to, its buckling and
        /// stiffener types, and three float lists for angles, radii and lengths.
        /// </summary>
        public static SecDraft_EdgeStiffener DeserializeSecDraftEdgeStiffener(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SecDraft_EdgeStiffener.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

            // Deserialize all given attributes
            foreach (var attribDesc in schema.AttrDescList)
            {
                switch (attribDesc.AttributeName)
                {
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Name:
                        {
                            proxy.Name = reader.GetString(attribDesc);
                            break;
                        }
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_PlateSegmentID:
                        {
                            proxy.PlateSegment = reader.GetObject<SecDraft_PlateSegment>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_NodeID:
                        {
                            // NodeID is read as a Node object, the same type the arc reader uses
                            // for its three points.
                            proxy.Node = reader.GetObject<Node>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_BucklingType:
                        {
                            proxy.BucklingType = reader.GetEnum<PlateBucklingType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Type:
                        {
                            // Type is decoded as EdgeStiffnerType, a separate enum from the one
                            // used for intermediate stiffeners.
                            proxy.Type = reader.GetEnum<EdgeStiffnerType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Angle:
                        {
                            // Angle, Radius and Length fill three separate lists, each appended
                            // element by element in the reader's order; a repeated attribute
                            // appends further values to the same list.
                            reader.GetFloatList(attribDesc, element => proxy.AngleDeg.Add(element));
                            break;
                        }
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Radius:
                        {
                            reader.GetFloatList(attribDesc, element => proxy.Radius.Add(element));
                            break;
                        }
                    case AttributeName.SECDRAFT_EDGE_STIFFENER_Length:
                        {
                            reader.GetFloatList(attribDesc, element => proxy.Length.Add(element));
                            break;
                        }
                    default:
                        {
                            // For not optional attributes finished so far, like "Record counter" and "Chain counter"
                            DeserializeCommonAttribs(reader, proxy, attribDesc);
                            break;
                        }
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Reads a section's steel design parameters: three design codes, buckling curves for X, Y,
        /// Z, LTB and LTB_Purlin, the LTB calculation mode, section type, shape and shaping method,
        /// four plate-segment groups and a few scalar values.
        /// </summary>
        public static SectionDesignParam_Steel DeserializeSectionDesignParam_Steel(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new SectionDesignParam_Steel.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

            foreach (var attribDesc in schema.AttrDescList)
            {
                switch (attribDesc.AttributeName)
                {
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_SectionID:
                        {
                            proxy.Section = reader.GetObject<Section>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_Strength:
                        {
                            // The three design-code attributes share the DesignCode enum but land
                            // in separate fields, so strength, global buckling and local buckling
                            // can each hold a different code.
                            proxy.DesignCode_Strength = reader.GetEnum<DesignCode>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_GlobalBuckling:
                        {
                            proxy.DesignCode_GlobalBuckling = reader.GetEnum<DesignCode>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_DesignCode_LocalBuckling:
                        {
                            proxy.DesignCode_LocalBuckling = reader.GetEnum<DesignCode>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveX:
                        {
                            // Only BucklingCurveX and BucklingCurveLTB_Purlin pass
                            // BucklingCurve.UNSET as a third GetEnum argument; the Y, Z and LTB
                            // curves use the two-argument call, so whatever the reader does with
                            // that argument applies only to these two.
                            proxy.BucklingCurveX = reader.GetEnum<BucklingCurve>(attribDesc, specificErrorHandler, BucklingCurve.UNSET);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveY:
                        {
                            proxy.BucklingCurveY = reader.GetEnum<BucklingCurve>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveZ:
                        {
                            proxy.BucklingCurveZ = reader.GetEnum<BucklingCurve>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveLTB:
                        proxy.BucklingCurveLTB = reader.GetEnum<BucklingCurve>(attribDesc, specificErrorHandler);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BucklingCurveLTB_Purlin:                                                           
                        proxy.BucklingCurveLTB_Purlin = reader.GetEnum<BucklingCurve>(attribDesc, specificErrorHandler, BucklingCurve.UNSET);
                        break;
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_LTB_CalcMode:
                        {
                            proxy.LTB_CalcMode = reader.GetEnum<NorroRex.Constants.eLTB_CalcMode>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_SectionType:
                        {
                            proxy.SectionType = reader.GetEnum<SectionGeometryClosedness>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_SectionShape:
                        {
                            proxy.SectionShape = reader.GetEnum<eSectionShape>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_ShapingMethod:
                        {
                            // ShapingMethod, and ThicknessToleranceType further down, likewise
                            // pass their own enum's INVALID member as the extra GetEnum argument.
                            proxy.ShapingMethod = reader.GetEnum<eShapingMethod>(attribDesc, specificErrorHandler, eShapingMethod.INVALID);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_ShearBucklingY_PlateSegmentIDs:
                        {
                            // The shear-Y, shear-Z, top-flange and bottom-flange groups are
                            // separate lists, each filled on its own, so one plate segment may
                            // appear in more than one group.
                            reader.GetObjectList<SecDraft_PlateSegment>(attribDesc, element => proxy.ShearY_PlateSegmentIDs.Add(element), specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_ShearBucklingZ_PlateSegmentIDs:
                        {
                            reader.GetObjectList<SecDraft_PlateSegment>(attribDesc, element => proxy.ShearZ_PlateSegmentIDs.Add(element), specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_TopFlangePlateIDs:
                        {
                            reader.GetObjectList<SecDraft_PlateSegment>(attribDesc, element => proxy.TopFlangePlateIDs.Add(element), specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_BottomFlangePlateIDs:
                        {
                            reader.GetObjectList<SecDraft_PlateSegment>(attribDesc, element => proxy.BottomFlangePlateIDs.Add(element), specificErrorHandler);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_Hd:
                        {
                            proxy.Hd = reader.GetFloat(attribDesc);
                            break;
                        }
                    // The thickness tolerance is split across two attributes, this float value and
                    // the eThicknessToleranceType enum read below; they may arrive in either
                    // order, because each only sets its own field.
                    case AttributeName.SECTIONDESIGNPARAM_ThicknessTolerance_Value:
                        {
                            proxy.ThicknessToleranceValue = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_STEEL_NumberOf90DegFoldings:
                        {
                            // The folding count is read with GetFloat and stored as a float, not
                            // as an integer.
                            proxy.NumberOf90DegreeFoldings = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SECTIONDESIGNPARAM_ThicknessTolerance_Enum:
                        {
                            proxy.ThicknessToleranceType = reader.GetEnum<eThicknessToleranceType>(attribDesc, specificErrorHandler, eThicknessToleranceType.INVALID);
                            break;
                        }
                    default:
                        {
                            // For not optional attributes finished so far, like "Record counter" and "Chain counter"
                            DeserializeCommonAttribs(reader, proxy, attribDesc);
                            break;
                        }
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Reads a release with seven components. RELEASE_Value_k and RELEASE_Type_k share the
        /// index k: 0 to 2 map to X, Y and Z, 3 to 5 map to XX, YY and ZZ, and 6 maps to W. For
        /// example, RELEASE_Value_4 sets YY and RELEASE_Type_4 sets YY_type, so each component
        /// pairs a float value with an eReleaseType.
        /// </summary>
        public static Release DeserializeCSRelease(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Release.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

            // Deserialize all given attributes
            foreach (var attribDesc in schema.AttrDescList)
            {
                switch (attribDesc.AttributeName)
                {
                    case AttributeName.RELEASE_Name:
                        {
                            proxy.Name = reader.GetString(attribDesc);
                            break;
                        }
                    case AttributeName.RELEASE_Value_0:
                        {
                            proxy.X = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.RELEASE_Value_1:
                        {
                            proxy.Y = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.RELEASE_Value_2:
                        {
                            proxy.Z = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.RELEASE_Value_3:
                        {
                            proxy.XX = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.RELEASE_Value_4:
                        {
                            proxy.YY = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.RELEASE_Value_5:
                        {
                            proxy.ZZ = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.RELEASE_Value_6:
                        {
                            proxy.W = reader.GetFloat(attribDesc);
                            break;
                        }
                    // The type attributes mirror the value attributes index for index; a type
                    // listed without its value leaves that value at the proxy's initial state, and
                    // the reverse holds as well.
                    case AttributeName.RELEASE_Type_0:
                        {
                            proxy.X_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.RELEASE_Type_1:
                        {
                            proxy.Y_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.RELEASE_Type_2:
                        {
                            proxy.Z_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.RELEASE_Type_3:
                        {
                            proxy.XX_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.RELEASE_Type_4:
                        {
                            proxy.YY_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.RELEASE_Type_5:
                        {
                            proxy.ZZ_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.RELEASE_Type_6:
                        {
                            proxy.W_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    default:
                        {
                            // For not optional attributes finished so far, like "Record counter" and "Chain counter"
                            DeserializeCommonAttribs(reader, proxy, attribDesc);
                            break;
                        }
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }
        /// <summary>
        /// Reads a support. It is private, unlike the other readers here, so it is reachable only
        /// from within DBDeSerializer. Its seven components use the same field names and
        /// eReleaseType as Release, with SUPPORT_DOF_k in the role of RELEASE_Type_k.
        /// </summary>
        private static Support DeserializeSupport(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var proxy = new Support.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

            // Deserialize all given attributes
            foreach (var attribDesc in schema.AttrDescList)
            {
                switch (attribDesc.AttributeName)
                {
                    case AttributeName.SUPPORT_Name:
                        {
                            proxy.Name = reader.GetString(attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_Type:
                        {
                            // The support type goes through SafeDeserializeEnumFromInt without the
                            // error handler, while the DOF types below go through GetEnum with it.
                            proxy.SupportType = SafeDeserializeEnumFromInt<eSupportType>(reader, attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_Value_0:
                        {
                            proxy.X = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_Value_1:
                        {
                            proxy.Y = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_Value_2:
                        {
                            proxy.Z = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_Value_3:
                        {
                            proxy.XX = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_Value_4:
                        {
                            proxy.YY = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_Value_5:
                        {
                            proxy.ZZ = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_Value_6:
                        {
                            proxy.W = reader.GetFloat(attribDesc);
                            break;
                        }
                    case AttributeName.SUPPORT_DOF_0:
                        {
                            // SUPPORT_DOF_0 to _6 set X_type through W_type in the same index
                            // order as the values; for example, SUPPORT_DOF_6 sets W_type,
                            // matching SUPPORT_Value_6 stored in W.
                            proxy.X_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SUPPORT_DOF_1:
                        {
                            proxy.Y_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SUPPORT_DOF_2:
                        {
                            proxy.Z_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SUPPORT_DOF_3:
                        {
                            proxy.XX_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SUPPORT_DOF_4:
                        {
                            proxy.YY_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SUPPORT_DOF_5:
                        {
                            proxy.ZZ_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    case AttributeName.SUPPORT_DOF_6:
                        {
                            proxy.W_type = reader.GetEnum<eReleaseType>(attribDesc, specificErrorHandler);
                            break;
                        }
                    default:
                        {
                            // For not optional attributes finished so far, like "Record counter" and "Chain counter"
                            DeserializeCommonAttribs(reader, proxy, attribDesc);
                            break;
                        }
                }
            }

            // As in every method here, the Support is built only after the whole attribute list
            // has been consumed.
            return proxy.Deserialize(specificErrorHandler);
        }
    }
}
