/*
 * Turns schema-described database records into result and mass model objects, one private builder
 * per type, all in the same shape. Each builder creates the type's DeserializationProxy and wraps
 * it in a SpecificErrorHandler bound to that proxy, the schema and the caller's handler. It then
 * walks the schema's attribute descriptors in order, sending each to a reader call that fills one
 * proxy member; any name it does not claim goes to DeserializeCommonAttribs. Finally the proxy's
 * Deserialize builds the finished object. Several builders read, through GetObject or
 * GetObjectList, objects of types returned by other builders here.
 */
namespace NorroRex.Serialization
{
    using NorroRex.Constants;
    using NorroRex.ModelObjects.General;
    using NorroRex.ModelObjects.Load;
    using NorroRex.ModelObjects.Result;
    using NorroRex.ModelObjects.Structural;
    using NorroRex.Serialization.CSDBDeserialization;
    using RentaZa.Serialization.Desc;
    using RentaZa.Serialization.Diff.DynamicDesc;
    using RentaZa.Serialization.Errors;

    public partial class DBDeSerializer
    {
        /// <summary>
        /// Builds a DisplacementResult from eight float channels, X, Y, Z, W, Rx, Ry, Rz and Rxx,
        /// each read as a list. Which channels get filled depends only on which descriptors the
        /// schema lists. A channel the schema omits is never touched here, so it keeps whatever the
        /// proxy starts with.
        /// </summary>
        private static DisplacementResult DeserializeDisplacementResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            // The proxy collects values while the record is read. The real DisplacementResult
            // comes into existence only when Deserialize is called at the end, after every
            // attribute has been seen.
            var deserializationProxy = new DisplacementResult.DeserializationProxy();
            // This handler is created before the loop because the finishing Deserialize call needs
            // it, and in the sibling builders every GetObject and GetObjectList call needs it too.
            // It ties each reported problem to this proxy and this schema, and it forwards to the
            // shared errorHandler.
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            // Attributes are read in the order the schema lists them, not in the order of the case
            // labels below. The switch returns to the reader once per descriptor, so a descriptor
            // listed twice is read twice.
            foreach (DynamicAttrDesc attributeDesc in schema.AttrDescList)
            {
                AttributeName attributeName = attributeDesc.AttributeName;
                // A name with no case here is not dropped. It goes to the default branch, so
                // attributes shared across object types are still read.
                switch (attributeName)
                {
                    case AttributeName.Res_Displacement_X:
                        // GetFloatList hands each element to the callback, which appends it. A
                        // stored list of 0.5, 1.5, 2.5 therefore leaves X holding those three
                        // values in the reader's order. Because this appends rather than assigns,
                        // a repeated descriptor adds its values after the earlier ones.
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.X.Add(element); });
                        break;
                    case AttributeName.Res_Displacement_Y:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Y.Add(element); });
                        break;
                    case AttributeName.Res_Displacement_Z:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Z.Add(element); });
                        break;
                    case AttributeName.Res_Displacement_W:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.W.Add(element); });
                        break;
                    case AttributeName.Res_Displacement_Rx:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Rx.Add(element); });
                        break;
                    case AttributeName.Res_Displacement_Ry:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Ry.Add(element); });
                        break;
                    case AttributeName.Res_Displacement_Rz:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Rz.Add(element); });
                        break;
                    case AttributeName.Res_Displacement_Rxx:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Rxx.Add(element); });
                        break;
                    // Names not claimed above, such as attributes shared by many object types, are
                    // read into the same proxy by the common routine. A new result attribute needs
                    // its own case above this branch, or it falls through to here.
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            // Deserialize receives the same specific handler, so errors raised while the object is
            // built are reported against this record and its schema.
            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a ForceResult from seven float-list channels: N, Vy, Vz, My, Mz, T and B. Apart
        /// from the member names it follows the displacement builder step for step. Each list fills
        /// by appending in the order the reader supplies the elements.
        /// </summary>
        private static ForceResult DeserializeForceResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new ForceResult.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (DynamicAttrDesc attributeDesc in schema.AttrDescList)
            {
                AttributeName attributeName = attributeDesc.AttributeName;
                switch (attributeName)
                {
                    // The attribute names are used as the AttributeName enum spells them. Each
                    // case must match an enum member exactly, or that attribute will be routed to
                    // the common routine.
                    case AttributeName.Res_InternalForcce_N:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.N.Add(element); });
                        break;
                    case AttributeName.Res_InternalForcce_Vy:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Vy.Add(element); });
                        break;
                    case AttributeName.Res_InternalForcce_Vz:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Vz.Add(element); });
                        break;
                    case AttributeName.Res_InternalForcce_My:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.My.Add(element); });
                        break;
                    case AttributeName.Res_InternalForcce_Mz:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.Mz.Add(element); });
                        break;
                    case AttributeName.Res_InternalForcce_T:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.T.Add(element); });
                        break;
                    case AttributeName.Res_InternalForcce_B:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.B.Add(element); });
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a LoadCombinationResult that refers to its load combination and holds nested
        /// result objects. It has first- and second-order displacement and force results, plus
        /// buckling data stored as three parallel lists. Unlike the flat builders above, most of
        /// its members come through GetObject, so the specific handler is used during the loop and
        /// not only at the end.
        /// </summary>
        private static LoadCombinationResult DeserializeLoadCombResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new LoadCombinationResult.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (DynamicAttrDesc attributeDesc in schema.AttrDescList)
            {
                AttributeName attributeName = attributeDesc.AttributeName;
                switch (attributeName)
                {
                    case AttributeName.Res_LoadCombination_LoadCombination:
                        // The combination is requested as the ILoadCombination interface. Any
                        // failure in resolving it is reported through the specific handler for
                        // this record.
                        deserializationProxy.LoadCombination = reader.GetObject<ILoadCombination>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_LoadCombination_FirstOrderDisplacement:
                        // First- and second-order results share one type but land in separate
                        // proxy members. Each case fills only the member named by its own
                        // attribute.
                        deserializationProxy.FirstOrderDispl = reader.GetObject<DisplacementResult>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_LoadCombination_SecondOrderDisplacement:
                        deserializationProxy.SecondOrderDispl = reader.GetObject<DisplacementResult>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_LoadCombination_FirstOrderForce:
                        deserializationProxy.FirstOrderForce = reader.GetObject<ForceResult>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_LoadCombination_SecondOrderForce:
                        deserializationProxy.SecondOrderForce = reader.GetObject<ForceResult>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_LoadCombination_BucklingDisplacements:
                        // Each buckling displacement arrives as a whole DisplacementResult and is
                        // appended in stored order. That is the same type
                        // DeserializeDisplacementResult above returns.
                        reader.GetObjectList<DisplacementResult>(
                            attributeDesc,
                            (DisplacementResult element) => { deserializationProxy.BucklingDispls.Add(element); },
                            specificErrorHandler);
                        break;
                    case AttributeName.Res_LoadCombination_BucklingEigenValues:
                        // Eigenvalues and sensitivity factors fill their own lists, independent of
                        // BucklingDispls. Nothing in this loop checks that the three lists end up
                        // the same length. If such a rule exists, it is left to the proxy's
                        // Deserialize.
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.BucklingEigenValues.Add(element); });
                        break;
                    case AttributeName.Res_LoadCombination_BucklingSensitivities:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.BucklingSensitivityFactors.Add(element); });
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a MassCombinationResult that links a mass combination and a load combination to
        /// lists of eigenshapes and eigenvalues. Its shape matches the load-combination builder,
        /// but it switches directly on the descriptor's name instead of copying it into a local
        /// first.
        /// </summary>
        private static MassCombinationResult DeserializeMassCombResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new MassCombinationResult.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (DynamicAttrDesc attributeDesc in schema.AttrDescList)
            {
                switch (attributeDesc.AttributeName)
                {
                    case AttributeName.Res_MassCombination_MassCombination:
                        deserializationProxy.MassCombination = reader.GetObject<MassCombination>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_MassCombination_LoadCombination:
                        // Here the reader is asked for the concrete LoadCombination type, whereas
                        // the load-combination and point-support builders ask for the
                        // ILoadCombination interface.
                        deserializationProxy.LoadCombination = reader.GetObject<LoadCombination>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_MassCombination_EigenShapes:
                        // Eigenshapes are whole DisplacementResult objects appended in stored
                        // order. The eigenvalues below go into a separate float list, so the two
                        // are matched only by position.
                        reader.GetObjectList<DisplacementResult>(
                            attributeDesc,
                            (DisplacementResult element) => { deserializationProxy.EigenShapes.Add(element); },
                            specificErrorHandler);
                        break;
                    case AttributeName.Res_MassCombination_EigenValues:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.EigenValues.Add(element); });
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a BeamResult that ties a Beam to its per-load-combination and
        /// per-mass-combination results, a parameter list and a steel design result. Three of its
        /// members are types produced by other builders in this class. Reading a beam result can
        /// therefore pull in a whole tree of nested objects.
        /// </summary>
        private static BeamResult DeserializeBeamResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new BeamResult.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (DynamicAttrDesc attributeDesc in schema.AttrDescList)
            {
                switch (attributeDesc.AttributeName)
                {
                    case AttributeName.Res_Beam_Beam:
                        deserializationProxy.Beam = reader.GetObject<Beam>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_Beam_LoadCombinationResults:
                        reader.GetObjectList<LoadCombinationResult>(
                            attributeDesc,
                            (LoadCombinationResult element) => { deserializationProxy.LoadCombinationResults.Add(element); },
                            specificErrorHandler);
                        break;
                    case AttributeName.Res_Beam_MassCombinationResults:
                        reader.GetObjectList<MassCombinationResult>(
                            attributeDesc,
                            (MassCombinationResult element) => { deserializationProxy.MassCombinationResults.Add(element); },
                            specificErrorHandler);
                        break;
                    case AttributeName.Res_Beam_Parameters:
                        // Parameters are read as doubles through GetDoubleList, unlike the float
                        // lists used for the result channels elsewhere here. Each value is
                        // appended to Params.
                        reader.GetDoubleList(
                            attributeDesc,
                            (double element) => { deserializationProxy.Params.Add(element); });
                        break;
                    case AttributeName.Res_Beam_DesignResult:
                        // Resolves a single DesignSteelBeam, the type that DeserializeDesignSteel
                        // below produces. It is stored under the proxy's DesignSteelBeam member.
                        deserializationProxy.DesignSteelBeam = reader.GetObject<DesignSteelBeam>(attributeDesc, specificErrorHandler);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a PointSupportResult from a SupportPoint reference, a list of per-combination
        /// reaction results and nine scalar doubles. The scalars run from XX to ZZ, one for each
        /// pairing of X, Y and Z. This loop declares its variable as AttrDesc, while the
        /// displacement builder uses DynamicAttrDesc.
        /// </summary>
        private static PointSupportResult DeserializePointSupportResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new PointSupportResult.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (AttrDesc attributeDesc in schema.AttrDescList)
            {
                switch (attributeDesc.AttributeName)
                {
                    case AttributeName.Res_PointSupport_Support:
                        deserializationProxy.SupportPoint = reader.GetObject<SupportPoint>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_PointSupport_LoadCombinationResults:
                        // Each element is a PointSupportLoadCombResult, the type built by the next
                        // method. The elements are appended in stored order.
                        reader.GetObjectList<PointSupportLoadCombResult>(
                            attributeDesc,
                            (PointSupportLoadCombResult element) => { deserializationProxy.LoadCombResults.Add(element); },
                            specificErrorHandler);
                        break;
                    case AttributeName.Res_PointSupport_XX:
                        // Scalar attributes are assigned, not appended. If the schema listed the
                        // same name twice, the later read would replace the earlier value.
                        deserializationProxy.XX = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointSupport_XY:
                        deserializationProxy.XY = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointSupport_XZ:
                        deserializationProxy.XZ = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointSupport_YX:
                        deserializationProxy.YX = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointSupport_YY:
                        deserializationProxy.YY = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointSupport_YZ:
                        deserializationProxy.YZ = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointSupport_ZX:
                        deserializationProxy.ZX = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointSupport_ZY:
                        deserializationProxy.ZY = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointSupport_ZZ:
                        deserializationProxy.ZZ = reader.GetDouble(attributeDesc);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a PointSupportLoadCombResult from a load combination and two ReactionResult
        /// objects, one first-order and one second-order. The combination is requested as the
        /// ILoadCombination interface.
        /// </summary>
        private static PointSupportLoadCombResult DeserializePointSupportLoadCombResult(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new PointSupportLoadCombResult.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (AttrDesc attributeDesc in schema.AttrDescList)
            {
                switch (attributeDesc.AttributeName)
                {
                    case AttributeName.Res_PointSupportLoadCombResult_LoadComb:
                        deserializationProxy.LoadCombination = reader.GetObject<ILoadCombination>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_PointSupportLoadCombResult_FirstOrder:
                        // The ReactionResult is the type returned by DeserializePointReaction. It
                        // is resolved through GetObject so that nested problems are reported
                        // through this record's handler.
                        deserializationProxy.FirstOrder = reader.GetObject<ReactionResult>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.Res_PointSupportLoadCombResult_SecondOrder:
                        deserializationProxy.SecondOrder = reader.GetObject<ReactionResult>(attributeDesc, specificErrorHandler);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a ReactionResult from six scalar doubles: forces Fx, Fy and Fz and moments Mx, My
        /// and Mz. Each is assigned once for every matching descriptor. A component the schema
        /// omits is never set here, so it keeps the proxy's starting value.
        /// </summary>
        private static ReactionResult DeserializePointReaction(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new ReactionResult.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (AttrDesc attributeDesc in schema.AttrDescList)
            {
                switch (attributeDesc.AttributeName)
                {
                    case AttributeName.Res_PointReaction_Fx:
                        // GetDouble returns the value directly. So unlike the list cases
                        // elsewhere, no callback is involved, and no error handler is passed to
                        // the read.
                        deserializationProxy.Fx = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointReaction_Fy:
                        deserializationProxy.Fy = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointReaction_Fz:
                        deserializationProxy.Fz = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointReaction_Mx:
                        deserializationProxy.Mx = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointReaction_My:
                        deserializationProxy.My = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.Res_PointReaction_Mz:
                        deserializationProxy.Mz = reader.GetDouble(attributeDesc);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a DesignSteelBeam from many parallel lists. These are a list of load
        /// combinations, float ratio lists such as R_El, R_Pure with its N, My, Mz, Vy, Vz and T
        /// parts, R_Plast, R_Cons, R_ShearB, R_Stab, R_StableL and R_OSRM, and enum lists of design
        /// type and subform. Each list grows by appending in the reader's order. The loop does not
        /// relate entries across lists beyond their position.
        /// </summary>
        private static DesignSteelBeam DeserializeDesignSteel(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new DesignSteelBeam.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (DynamicAttrDesc attributeDesc in schema.AttrDescList)
            {
                AttributeName attributeName = attributeDesc.AttributeName;
                switch (attributeName)
                {
                    case AttributeName.Des_Steel_Combination:
                        // Combinations are read as concrete LoadCombination objects and appended
                        // to Combination. The specific handler is passed so that a reference that
                        // fails to resolve is reported against this design record.
                        reader.GetObjectList<LoadCombination>(
                            attributeDesc,
                            (LoadCombination element) => { deserializationProxy.Combination.Add(element); },
                            specificErrorHandler);
                        break;
                    // R_Sign is a float list like the ratio lists. It is filled independently of
                    // SignVer, which is an enum list with a similar name.
                    case AttributeName.Des_Steel_R_Sign:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Sign.Add(element); });
                        break;
                    case AttributeName.Des_Steel_SignVer:
                        // Enum lists take two extra arguments, the specific handler and the enum's
                        // Unset member. This is the only kind of list in this class that passes an
                        // enum member to the reader.
                        reader.GetEnumList<SteelDesignType>(
                            attributeDesc,
                            (SteelDesignType element) => { deserializationProxy.SignVer.Add(element); },
                            specificErrorHandler,
                            SteelDesignType.Unset);
                        break;
                    case AttributeName.Des_Steel_SignForm:
                        // SignForm, SignPlForm and SignSLForm all use SteelDesignSubform with
                        // Unset as the last argument. Only the proxy member each one fills is
                        // different.
                        reader.GetEnumList<SteelDesignSubform>(
                            attributeDesc,
                            (SteelDesignSubform element) => { deserializationProxy.SignForm.Add(element); },
                            specificErrorHandler,
                            SteelDesignSubform.Unset);
                        break;
                    case AttributeName.Des_Steel_R_El:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_El.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_Pure:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Pure.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_Pure_N:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Pure_N.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_Pure_My:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Pure_My.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_Pure_Mz:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Pure_Mz.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_Pure_Vy:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Pure_Vy.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_Pure_Vz:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Pure_Vz.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_Pure_T:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Pure_T.Add(element); });
                        break;
                    // The plastic ratios go to R_Plast. The subform enum list SignPlForm, read a
                    // few cases below, is kept separately.
                    case AttributeName.Des_Steel_R_Plast:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Plast.Add(element); });
                        break;
                    case AttributeName.Des_Steel_SignPlForm:
                        reader.GetEnumList<SteelDesignSubform>(
                            attributeDesc,
                            (SteelDesignSubform element) => { deserializationProxy.SignPlForm.Add(element); },
                            specificErrorHandler,
                            SteelDesignSubform.Unset);
                        break;
                    case AttributeName.Des_Steel_R_Cons:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Cons.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_ShearB:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_ShearB.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_Stab:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_Stab.Add(element); });
                        break;
                    case AttributeName.Des_Steel_R_StableL:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_StableL.Add(element); });
                        break;
                    case AttributeName.Des_Steel_SignSLForm:
                        reader.GetEnumList<SteelDesignSubform>(
                            attributeDesc,
                            (SteelDesignSubform element) => { deserializationProxy.SignSLForm.Add(element); },
                            specificErrorHandler,
                            SteelDesignSubform.Unset);
                        break;
                    case AttributeName.Des_Steel_R_OSRM:
                        reader.GetFloatList(
                            attributeDesc,
                            (float element) => { deserializationProxy.R_OSRM.Add(element); });
                        break;
                    // Any steel-design attribute not listed above, or any shared attribute, is
                    // handled by the common routine. Adding a new ratio list means adding a case
                    // above this branch.
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a MassDirection from three flags, one for each global axis: X, Y and Z. Each flag
        /// is read with GetBool, and an axis the schema omits keeps the proxy's starting value.
        /// </summary>
        private static MassDirection DeserializeMassDirection(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new MassDirection.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (DynamicAttrDesc attributeDesc in schema.AttrDescList)
            {
                AttributeName attributeName = attributeDesc.AttributeName;
                switch (attributeName)
                {
                    case AttributeName.MASSDIRECTION_GlobalX:
                        // GetBool returns the flag directly. Repeated descriptors overwrite the
                        // value, so the last one read is the one that stays.
                        deserializationProxy.GlobalX = reader.GetBool(attributeDesc);
                        break;
                    case AttributeName.MASSDIRECTION_GlobalY:
                        deserializationProxy.GlobalY = reader.GetBool(attributeDesc);
                        break;
                    case AttributeName.MASSDIRECTION_GlobalZ:
                        deserializationProxy.GlobalZ = reader.GetBool(attributeDesc);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            return deserializationProxy.Deserialize(specificErrorHandler);
        }

        /// <summary>
        /// Builds a MassCase from a name, a style, a MassGroup reference and two MassDirection
        /// references, one seismic and one for vibration. Both directions are of the type
        /// DeserializeMassDirection returns, and each gets its own member on the proxy.
        /// </summary>
        private static MassCase DeserializeMassCase(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler)
        {
            var deserializationProxy = new MassCase.DeserializationProxy();
            var specificErrorHandler = new SpecificErrorHandler(deserializationProxy, schema, errorHandler);

            foreach (DynamicAttrDesc attributeDesc in schema.AttrDescList)
            {
                AttributeName attributeName = attributeDesc.AttributeName;
                switch (attributeName)
                {
                    case AttributeName.MASSCASE_MassGroupID:
                        // The schema names this attribute with an ID suffix, but what is stored on
                        // the proxy is the resolved MassGroup object. The same holds for the two
                        // direction attributes below.
                        deserializationProxy.MassGroup = reader.GetObject<MassGroup>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.MASSCASE_Seismic_MassDirectionID:
                        // The seismic and vibration directions are separate GetObject calls. They
                        // fill distinct members even when the two references point at the same
                        // stored direction.
                        deserializationProxy.SeismicMassDirection = reader.GetObject<MassDirection>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.MASSCASE_Vibration_MassDirectionID:
                        deserializationProxy.VibrationMassDirection = reader.GetObject<MassDirection>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.MASSCASE_Name:
                        deserializationProxy.Name = reader.GetString(attributeDesc);
                        break;
                    // StyleID is a general attribute name, not one prefixed with MASSCASE.
                    // Handling it here means the Style reference is resolved through this case and
                    // never reaches DeserializeCommonAttribs for this type.
                    case AttributeName.StyleID:
                        deserializationProxy.Style = reader.GetObject<Style>(attributeDesc,specificErrorHandler);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, deserializationProxy, attributeDesc);
                        break;
                }
            }

            // The assembled proxy becomes the MassCase. Any error raised while it is built is
            // reported through the specific handler created at the start.
            return deserializationProxy.Deserialize(specificErrorHandler);
        }
    }
}
