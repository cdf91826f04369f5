    /*
     * Rebuilds model objects from database records, where a schema of attribute descriptors says
     * which fields a record holds. Each proxy-based method follows the same path. It creates the
     * type's proxy, wraps the caller's BasicErrorHandler in a SpecificErrorHandler bound to that
     * proxy and schema, and walks schema.AttrDescList in stored order. Each recognised attribute
     * goes into the proxy through the matching ICSDBReader getter, and other attributes fall
     * through to DeserializeCommonAttribs, or to DeserializeLayeredCommonAttribs for RigidBody and
     * Link. The proxy's Deserialize call then builds the finished object through the same wrapped
     * handler, and the proxy is the only state a method keeps, so fields absent from the schema
     * keep the proxy's defaults.
     */
    using System;
    using NorroRex.Constants;
    using NorroRex.ModelObjects.General;
    using NorroRex.MathObjects;
    using NorroRex.ModelObjects.Geometry;
    using NorroRex.ModelObjects.Load;
    using NorroRex.ModelObjects.Material;
    using NorroRex.ModelObjects.Sections;
    using NorroRex.ModelObjects.Structural;
    using RentaZa.Serialization.Diff.DynamicDesc;
    using System.IO.Compression;
    using System.Reflection;
    using RentaZa.Serialization.Desc;
    using NorroRex.Serialization.CSDBDeserialization;
    using RentaZa.Serialization.Errors;
    using NorroRex.ModelObjects;
    using RentaZa.Util.Other;

    namespace NorroRex.Serialization
    {
        public partial class DBDeSerializer
        {
            /// <summary>
            /// Reads one mass combination record. Name is the only attribute this method handles
            /// itself, so an if/else takes the place of the switch used by the other readers, and
            /// everything else goes to the shared common-attribute reader.
            /// </summary>
            private static MassCombination DeserializeMassCombination(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                // The proxy collects raw values until the end of the method; a new one is made for
                // each record, so nothing carries over between calls.
                MassCombination.DeserializationProxy proxy = new MassCombination.DeserializationProxy();
                // The wrapped handler is passed to reference reads, enum reads and Deserialize,
                // while the plain common-attribute helper in this method is called without any
                // handler.
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                // Attributes are visited in schema order and each is read once; an attribute the
                // schema does not list is never read, and if a name appeared twice the later value
                // would overwrite the earlier one.
                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    if (attr.AttributeName == AttributeName.MASSCOMBINATION_Name)
                    {
                        proxy.Name = reader.GetString(attr);
                    }
                    else
                    {
                        // Every attribute other than Name, known or not, is handed to the common
                        // reader together with the proxy, so that helper alone decides what
                        // happens to it.
                        DeserializeCommonAttribs(reader, proxy, attr);
                    }
                }

                // The real object is built only after the loop, so the order of attributes in the
                // schema does not change which values the proxy holds when Deserialize runs.
                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads an item that ties a mass case to a mass combination with a Modifier; both ends
            /// are typed reference reads that receive the wrapped handler.
            /// </summary>
            private static MassCombItem DeserializeMassCombItem(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                MassCombItem.DeserializationProxy proxy = new MassCombItem.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.MASSCOMBITEM_MassCaseID:
                            // The case is requested through the IMassCase interface, while the
                            // combination below is requested as the concrete MassCombination type.
                            proxy.MassCase = reader.GetObject<IMassCase>(attr, descErrorHandler);
                            break;
                        case AttributeName.MASSCOMBITEM_MassCombID:
                            proxy.MassCombination = reader.GetObject<MassCombination>(attr, descErrorHandler);
                            break;
                        case AttributeName.MASSCOMBITEM_Modifier:
                            // Modifier is read with GetFloat, in single precision, unlike the
                            // GetDouble reads used for most numeric fields in this file.
                            proxy.Modifier = reader.GetFloat(attr);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads a mass group, made of a Name string and a MassGroupType enum, with all other
            /// attributes sent to the common reader.
            /// </summary>
            private static MassGroup DeserializeMassGroup(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                MassGroup.DeserializationProxy proxy = new MassGroup.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.MASSGROUP_Name:
                            proxy.Name = reader.GetString(attr);
                            break;
                        case AttributeName.MASSGROUP_MassGroupType:
                            // GetEnum is given the wrapped handler as well as the attribute,
                            // unlike the string read just above.
                            proxy.MassGroupType = reader.GetEnum<MassGroupType>(attr, descErrorHandler);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads a design stiffener of a section draft: its owning SecDraft_Section, its type,
            /// two lists of plate-segment references, single supported and web plate references,
            /// and a set of numeric values.
            /// </summary>
            public static SecDraft_DesignStiffener DeserializeSecDraftDesignStiffener(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                SecDraft_DesignStiffener.DeserializationProxy proxy = new SecDraft_DesignStiffener.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_SecDraftID:
                            proxy.SecDraft = reader.GetObject<SecDraft_Section>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_Type:
                            proxy.Type = reader.GetEnum<DesignStiffenerType>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_PlateSegmentIDs1:
                            // List attributes are not assigned but filled in place: the callback
                            // appends each element it is given to PlateSegments1, so reading this
                            // attribute twice would append both sets instead of replacing the
                            // first.
                            reader.GetObjectList<IDesignPlateSegment>(attr, (element) => proxy.PlateSegments1.Add(element), descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_PlateSegmentIDs2:
                            // The second list follows the same pattern; each list is fed by its
                            // own attribute and the two never share elements through this code.
                            reader.GetObjectList<IDesignPlateSegment>(attr, (element) => proxy.PlateSegments2.Add(element), descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_SupportedPlateID:
                            // Both single plate references are requested as the concrete
                            // SecDraft_PlateSegment, whereas the two lists above accept any
                            // IDesignPlateSegment.
                            proxy.SupportedPlate = reader.GetObject<SecDraft_PlateSegment>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_WebPlateSegmentID:
                            proxy.WebPlate = reader.GetObject<SecDraft_PlateSegment>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_Hw:
                            // Hw is read as a float, while the remaining numeric values below are
                            // read as doubles.
                            proxy.Hw = reader.GetFloat(attr);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_AutoCalculate:
                            // The attribute named AutoCalculate is stored in the proxy's
                            // TredMethod property as a TredMethod enum, so here the schema name
                            // and the proxy property name differ.
                            proxy.TredMethod = reader.GetEnum<TredMethod>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_SigmaCr_N:
                            // The four doubles below are copied straight from their attributes,
                            // with no check in this method.
                            proxy.SigmaCr_N = reader.GetDouble(attr);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_SigmaCr_M:
                            proxy.SigmaCr_M = reader.GetDouble(attr);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_K_N:
                            proxy.K_N = reader.GetDouble(attr);
                            break;
                        case AttributeName.SECDRAFT_DESIGN_STIFFENER_K_M:
                            proxy.K_M = reader.GetDouble(attr);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                // Building happens after the loop, so both plate lists are complete when the
                // stiffener is created from the proxy.
                return proxy.Deserialize(descErrorHandler);
            }
            #region Deserialize Proxies
            /// <summary>
            /// Reads a support point: name, local coordinate system, the support it uses, the node,
            /// edge and structural object it is attached to, and its eccentricity and direction
            /// settings.
            /// </summary>
            private static SupportPoint DeserializeSupportPoint(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                SupportPoint.DeserializationProxy proxy = new SupportPoint.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.SUPPORT_POINT_Name:
                            proxy.Name = reader.GetString(attr);
                            break;
                        case AttributeName.SUPPORT_POINT_MatrixID:
                            // The MatrixID attribute supplies the CoordinateSystem reference that
                            // becomes the local coordinate system.
                            proxy.LocalCoordinateSystem = reader.GetObject<CoordinateSystem>(attr, descErrorHandler);
                            break;
                        case AttributeName.SUPPORT_POINT_SupportID:
                            proxy.Support = reader.GetObject<Support>(attr, descErrorHandler);
                            break;
                        case AttributeName.SUPPORT_POINT_PointID:
                            proxy.Point = reader.GetObject<Node>(attr, descErrorHandler);
                            break;
                        case AttributeName.SUPPORT_POINT_EdgeID:
                            proxy.Edge = reader.GetObject<IEdge>(attr, descErrorHandler);
                            break;
                        case AttributeName.SUPPORT_POINT_StructuralID:
                            // The structural object is requested through the IStructuralObject
                            // interface, so any implementing type the reader returns is accepted.
                            proxy.StructuralObject = reader.GetObject<IStructuralObject>(attr, descErrorHandler);
                            break;
                        case AttributeName.SUPPORT_POINT_EccType:
                            proxy.EccType = reader.GetEnum<eEccType>(attr, descErrorHandler);
                            break;
                        case AttributeName.SUPPORT_POINT_EccY:
                            proxy.EccY = reader.GetDouble(attr);
                            break;
                        case AttributeName.SUPPORT_POINT_EccZ:
                            proxy.EccZ = reader.GetDouble(attr);
                            break;
                        case AttributeName.SUPPORT_POINT_DirType:
                            // The direction type is cast directly from the stored Int32 rather
                            // than read through GetEnum; C# allows this cast for any integer, so
                            // the value is not compared with eDirectionType's members in this
                            // method.
                            proxy.DirectionType = (eDirectionType)reader.GetInt32(attr);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads a rigid body: its name and the list of edges it contains. Unrecognised
            /// attributes go to the layered common-attribute reader, which, unlike the plain one,
            /// also receives the wrapped handler.
            /// </summary>
            private static RigidBody DeserializeRigidBody(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                RigidBody.DeserializationProxy proxy = new RigidBody.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.STRUCTURAL_RIGIDBODY_Name:
                            proxy.Name = reader.GetString(attr);
                            break;
                        case AttributeName.STRUCTURAL_RIGIDBODY_Items:
                            // Each edge handed to the callback is appended to Items, so the
                            // collection is filled in place rather than assigned.
                            reader.GetObjectList<IEdge>(attr, (element) => proxy.Items.Add(element), descErrorHandler);
                            break;

                        default:
                            DeserializeLayeredCommonAttribs(reader, proxy, attr, descErrorHandler);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads a section draft: its base Section, its polygon, steel material and
            /// plate-segment lists, its type, and the X and Y of its drawing origin.
            /// </summary>
            public static SecDraft_Section DeserializeSecDraft_Section(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                SecDraft_Section.DeserializationProxy proxy = new SecDraft_Section.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.SECDRAFT_SECTION_SectionID:
                            proxy.Section = reader.GetObject<Section>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_SECTION_PolygonIDs:
                            reader.GetObjectList<Polygon>(attr, (element) => proxy.Polygons.Add(element), descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_SECTION_MaterialIDs:
                            // Materials are requested as ISteel, a narrower type than the
                            // IMaterial used by the Section and SectionItem readers.
                            reader.GetObjectList<ISteel>(attr, (element) => proxy.Materials.Add(element), descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_SECTION_PlateSegmentIDs:
                            reader.GetObjectList<SecDraft_PlateSegment>(attr, (element) => proxy.PlateSegments.Add(element), descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_SECTION_Type:
                            proxy.Type = reader.GetEnum<SecDraft_SectionType>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_SECTION_DrawingOrigo_X:
                            proxy.DrawingOrigo_X = reader.GetDouble(attr);
                            break;
                        case AttributeName.SECDRAFT_SECTION_DrawingOrigo_Y:
                            proxy.DrawingOrigo_Y = reader.GetDouble(attr);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads a cross-section with its descriptive strings, type and material. The schema
            /// can hold two material attributes, but only one of them reaches the proxy.
            /// </summary>
            public static Section DeserializeCSSection(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                Section.DeserializationProxy proxy = new Section.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.SECTION_Name:
                            proxy.Name = reader.GetString(attr);
                            break;
                        case AttributeName.SECTION_GroupName:
                            proxy.GroupName = reader.GetString(attr);
                            break;
                        case AttributeName.SECTION_Type:
                            // SecType is read as an enum, while SubType just below is kept as a
                            // free string.
                            proxy.SecType = reader.GetEnum<SectionType>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECTION_SubType:
                            proxy.SubType = reader.GetString(attr);
                            break;
                        case AttributeName.SECTION_Desc:
                            proxy.Desc = reader.GetString(attr);
                            break;
                        case AttributeName.SECTION_Comment:
                            proxy.Comment = reader.GetString(attr);
                            break;
                        case AttributeName.SECTION_Origin:
                            proxy.Origin = reader.GetString(attr);
                            break;
                        case AttributeName.SECTION_Parameters:
                            // Parameters is kept as one string; this method does not parse it.
                            proxy.Parameters = reader.GetString(attr);
                            break;
                        case AttributeName.SECTION_ExportName:
                            proxy.ExportName = reader.GetString(attr);
                            break;
                        case AttributeName.SECTION_MaterialID_For_Create:
                            // The material read from the For_Create attribute is the one assigned
                            // to the proxy's Material.
                            IMaterial matForCreate = reader.GetObject<IMaterial>(attr, descErrorHandler);
                            proxy.Material = matForCreate; // CS_CHANGE_2017
                            break;
                        case AttributeName.SECTION_MaterialID_For_Property:
                            // This is intentionally not stored.
                            reader.GetObject<IMaterial>(attr, descErrorHandler);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads a rolled connection of a section draft: its radius, a single web plate
            /// reference and a list of flange plate references.
            /// </summary>
            public static RolledConnection DeserializeRolledConnection(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                RolledConnection.DeserializationProxy proxy = new RolledConnection.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.SECDRAFT_ROLLED_CONNECTION_Radius:
                            proxy.Radius = reader.GetDouble(attr);
                            break;
                        case AttributeName.SECDRAFT_ROLLED_CONNECTION_WebPlateSegmentID:
                            proxy.Web = reader.GetObject<SecDraft_PlateSegment>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECDRAFT_ROLLED_CONNECTION_FlangePlateSegmentIDs:
                            // Flanges are added one at a time through the callback, while Web
                            // above is a single reference assignment.
                            reader.GetObjectList<SecDraft_PlateSegment>(attr, (element) => proxy.Flanges.Add(element), descErrorHandler);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads one part of a section: its owning section, polygon and material. The proxy
            /// type is SectionItemProxy rather than a DeserializationProxy, but it is driven by the
            /// same loop and Deserialize call.
            /// </summary>
            public static SectionItem DeserializeSectionItem(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                SectionItem.SectionItemProxy proxy = new SectionItem.SectionItemProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.SECTIONITEM_SectionID:
                            // The section reference is stored on the proxy's SectionBackRef
                            // property.
                            proxy.SectionBackRef = reader.GetObject<Section>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECTIONITEM_PolygonID:
                            proxy.Polygon = reader.GetObject<Polygon>(attr, descErrorHandler);
                            break;
                        case AttributeName.SECTIONITEM_MaterialID:
                            proxy.Material = reader.GetObject<IMaterial>(attr, descErrorHandler);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads a documentation picture: its name, its width and height in pixels and in
            /// millimetres as Int32 values, and the image data.
            /// </summary>
            public static DocPicture DeserializeDocPicture(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                DocPicture.DeserializationProxy proxy = new DocPicture.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.DOC_PICTURE_Name:
                            proxy.Name = reader.GetString(attr);
                            break;
                        case AttributeName.DOC_PICTURE_WidthPix:
                            proxy.WidthPixels = reader.GetInt32(attr);
                            break;
                        case AttributeName.DOC_PICTURE_WidthMM:
                            proxy.WidthMM = reader.GetInt32(attr);
                            break;
                        case AttributeName.DOC_PICTURE_HeightPix:
                            proxy.HeightPixels = reader.GetInt32(attr);
                            break;
                        case AttributeName.DOC_PICTURE_HeightMM:
                            proxy.HeightMM = reader.GetInt32(attr);
                            break;
                        case AttributeName.DOC_PICTURE_Data:
                            // The image comes from the dedicated GetImage reader; the four sizes
                            // are read separately, and nothing in this method compares them with
                            // the image.
                            proxy.Image = reader.GetImage(attr);
                            break;

                        default:
                            DeserializeCommonAttribs(reader, proxy, attr);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }
            /// <summary>
            /// Reads a link between two layered model objects: its release, the two linked objects
            /// and their reference edges, a local coordinate system, the link type, a rotation and
            /// an interface position.
            /// </summary>
            private static Link DeserializeLink(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
            {
                Link.DeserializationProxy proxy = new Link.DeserializationProxy();
                SpecificErrorHandler descErrorHandler = new SpecificErrorHandler(proxy, schema, errorHandler);

                foreach (DynamicAttrDesc attr in schema.AttrDescList)
                {
                    switch (attr.AttributeName)
                    {
                        case AttributeName.LINK_Name:
                            proxy.Name = reader.GetString(attr);
                            break;
                        case AttributeName.LINK_ReleaseID:
                            proxy.Release = reader.GetObject<Release>(attr, descErrorHandler);
                            break;
                        case AttributeName.LINK_LinkA:
                            // Both ends are requested as ModelObjectWithLayer, so any layered
                            // object type the reader returns is accepted for either side.
                            proxy.LinkA = reader.GetObject<ModelObjectWithLayer>(attr, descErrorHandler);
                            break;
                        case AttributeName.LINK_LinkB:
                            proxy.LinkB = reader.GetObject<ModelObjectWithLayer>(attr, descErrorHandler);
                            break;
                        case AttributeName.LINK_LinkARefEdge:
                            proxy.LinkARefEdge = reader.GetObject<IEdge>(attr, descErrorHandler);
                            break;
                        case AttributeName.LINK_LinkBRefEdge:
                            proxy.LinkBRefEdge = reader.GetObject<IEdge>(attr, descErrorHandler);
                            break;
                        case AttributeName.LINK_MatrixID:
                            proxy.LocalCoordSys = reader.GetObject<CoordinateSystem>(attr, descErrorHandler);
                            break;
                        case AttributeName.LINK_LinkType:
                            proxy.LinkType = reader.GetEnum<eLinkType>(attr, descErrorHandler);
                            break;
                        case AttributeName.LINK_Rotation:
                            proxy.RotationDeg = reader.GetDouble(attr);
                            break;
                        case AttributeName.LINK_InterfacePos:
                            // The stored double is turned into a UnitRatio through that type's
                            // explicit conversion; for example, a stored 0.5 becomes
                            // (UnitRatio)0.5.
                            proxy.InterfacePosition = (UnitRatio)reader.GetDouble(attr);
                            break;

                        default:
                            // As in the rigid-body reader, the remaining attributes go through the
                            // layered reader together with the wrapped handler.
                            DeserializeLayeredCommonAttribs(reader, proxy, attr, descErrorHandler);
                            break;
                    }
                }

                return proxy.Deserialize(descErrorHandler);
            }

            #endregion

            #region Helpers
            /// <summary>
            /// Reads an Int32 attribute and converts it to T only when T declares a member with
            /// exactly that value; otherwise it throws a FormatException naming the type and the
            /// value. For an enum with members 0, 1 and 2, a stored 1 returns that member and a
            /// stored 5 throws.
            /// </summary>
            private static T SafeDeserializeEnumFromInt<T>(ICSDBReader reader, DynamicAttrDesc attr) where T : struct, Enum
            {
                int value = reader.GetInt32(attr);

                // BE CAREFUL: Returning with default(T) creates a manipulated business object because it skips:
                //             - validators's check
                //             - manipulation which the setter method also should do. (see also: CS_CHANGE_MX1)
                if (Enum.IsDefined(typeof(T), value))
                {
                    // Enum.ToObject produces a boxed value of the enum type from the integer, and
                    // the cast unboxes it to T.
                    return (T)Enum.ToObject(typeof(T), value);
                }
                else throw new FormatException($"The enum value for {typeof(T).ToString()} is not valid: {value}");
            }
            #endregion
        }
    }
