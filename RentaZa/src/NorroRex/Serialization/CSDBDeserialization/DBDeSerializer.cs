/*
 * Builds and supplies the tables that map each stored object type to the function that rebuilds it
 * as a ModelObject. The static constructor runs before any static member of the class is used, so
 * the shared table `CurrentDeserializerFunctions` is complete before
 * `BuildSpecificDeserializerDict` copies it. That method makes a per-schema copy, swapping in
 * older deserializers for older schema major versions and adding a dynamic-object entry bound to
 * the given schema. The static constructor also scans the loaded assemblies for concrete
 * ModelObject types with a parameterless constructor, creates one instance of each and passes the
 * type to `AddDeserializationTarget`.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Errors;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace NorroRex.Serialization
{
    public partial class DBDeSerializer
    {
        #region Dynamic Object Deserialization Private Members
        /// <summary>
        /// Maps a string key to a function that builds a ModelObject from a reader, a
        /// DynamicObjDesc and an error handler; it is static, so one instance is shared by every
        /// caller of the class.
        /// </summary>
        private static readonly Dictionary<string, Func<ICSDBReader, DynamicObjDesc, BasicErrorHandler, ModelObject>> _dynamicDeserializers = new Dictionary<string, Func<ICSDBReader, DynamicObjDesc, BasicErrorHandler, ModelObject>>();
        /// <summary>
        /// Holds one converter delegate per reflected property, stored as the untyped Delegate base
        /// so properties of different types can share the dictionary.
        /// </summary>
        private static readonly Dictionary<PropertyInfo, Delegate> _propertyConverters = new Dictionary<PropertyInfo, Delegate>();
        #endregion

        #region Object Deserializers Members
        /// <summary>
        /// Each value pairs the type the deserializer returns with the deserializer itself; having
        /// no setter, the property can only be assigned in the static constructor, and outside code
        /// sees it only as read-only.
        /// </summary>
        public static IReadOnlyDictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>> CurrentDeserializerFunctions { get; }
        #endregion

        #region Dynamic Object Deserialization

        /// <summary>
        /// Returns a fresh table for one schema and never changes `CurrentDeserializerFunctions`,
        /// so tables built for different schemas do not affect one another.
        /// </summary>
        public static IReadOnlyDictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>> BuildSpecificDeserializerDict(DynamicSchema schema)
        {
            // The copy is made with `ToDictionary` so the overrides below can be written into a
            // mutable dictionary without touching the shared static table.
            Dictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>> currentDeserializerFunctions = CurrentDeserializerFunctions.ToDictionary(kv => kv.Key, kv => kv.Value);

            ElroFenVersion schemaVersion = schema.Version;
            #region Depricated Deserializers Assignments

            // Older schemas need older deserializers; for example, Major 2 takes both this branch
            // and the next one, Major 3 takes only the beam branch, and Major 4 or higher keeps
            // the current entries unchanged.
            if (schemaVersion.Major < 3)
            {
                // The indexer replaces the existing LINK entry, and the result type is given
                // directly as `Link` instead of being read from the method.
                currentDeserializerFunctions[ObjectType.LINK] = new KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>(typeof(Link), DeserializeLinkPre_2_4_0);
            }

            if (schemaVersion.Major < 4)
            {
                // Structural members in schemas below major version 4 are rebuilt as `Beam` by the
                // pre-4.0.0 deserializer.
                currentDeserializerFunctions[ObjectType.STRUCTURAL_MEMBER] = new KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>(typeof(Beam), DeserializeCSBeam_Pre_4_0_0);
            }

            #endregion

            // The static table has no DYNAMIC_OBJ entry, because the switch has no case for it, so
            // the indexer adds one here. The lambda captures this call's schema, so each returned
            // table rebuilds dynamic objects against its own schema. It reads
            // `r.DeserializationContext` each time it is invoked, not when the table is built.
            currentDeserializerFunctions[ObjectType.DYNAMIC_OBJ] = new KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>(typeof(ObjProxy), new Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>((r, o, eH) => DeserializeDynamicObject(r, schema, o, eH, r.DeserializationContext)));

            return currentDeserializerFunctions;
        }

        #endregion

        /// <summary>
        /// Runs once, before the first use of any static member. An exception thrown here, from
        /// `GetTypes` or from any constructor invoked below, escapes, and the runtime then raises a
        /// TypeInitializationException on every later use of the class.
        /// </summary>
        static DBDeSerializer()
        {
            Dictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>> deserializerFunctions = new Dictionary<ObjectType, KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>>();

            // Walks every ObjectType value. `Add` below throws on a repeated key, so each value
            // may yield at most one entry.
            foreach (var descType in Enum.GetValues(typeof(ObjectType)).Cast<ObjectType>())
            {
                Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject> dlg = null;

                // Values with no case here leave `dlg` null and get no entry in the table, so
                // looking them up finds nothing.
                switch (descType)
                {
                    case ObjectType.LINK:
                        {
                            // The explicit cast turns the method group into a delegate, so
                            // `GetMethodInfo` can later read the declared return type of the
                            // target method.
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeLink;
                        }
                        break;
                    case ObjectType.STYLE:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeStyle;
                        }
                        break;
                    case ObjectType.LAYER:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeLayer;
                        }
                        break;
                    case ObjectType.DOC_PICTURE:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeDocPicture;
                        }
                        break;
                    case ObjectType.POINT:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeCSPoint;
                        }
                        break;
                    case ObjectType.LINE:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeCSLine;
                        }
                        break;
                    case ObjectType.CIRCLEARC:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeCSArc;
                        }
                        break;
                    case ObjectType.MATRIX:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeCSMatrix;
                        }
                        break;
                    case ObjectType.POLYGON:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeCSPolygon;
                        }
                        break;
                    case ObjectType.SECTIONMACRO:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSectionMacro;
                        }
                        break;
                    case ObjectType.SECDRAFT_PLATE_SEGMENT:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSecDraftPlateSegment;
                        }
                        break;
                    case ObjectType.SECDRAFT_INTERMEDIATE_STIFFENER:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSecDraftIntermediateStiffener;

                        }
                        break;
                    case ObjectType.SECDRAFT_EDGE_STIFFENER:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSecDraftEdgeStiffener;
                        }
                        break;
                    case ObjectType.SECTIONDESIGNPARAM_STEEL:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSectionDesignParam_Steel;
                        }
                        break;
                    case ObjectType.SECDRAFT_DESIGN_STIFFENER:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSecDraftDesignStiffener;

                        }
                        break;
                    case ObjectType.SECDRAFT_SECTION:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSecDraft_Section;
                        }
                        break;
                    case ObjectType.SECTIONITEM:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSectionItem;
                        }
                        break;
                    case ObjectType.SECDRAFT_ROLLED_CONNECTION:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeRolledConnection;
                        }
                        break;
                    case ObjectType.SECTION:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeCSSection;
                        }
                        break;
                    case ObjectType.SUPPORT:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSupport;
                        }
                        break;
                    case ObjectType.RELEASE:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeCSRelease;
                        }
                        break;
                    case ObjectType.STRUCTURAL_MEMBER:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeCSBeam;
                        }
                        break;
                    case ObjectType.LOADGROUP:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeLoadGroup;
                        }
                        break;
                    case ObjectType.LOADCASE:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeLoadCase;
                        }
                        break;
                    case ObjectType.PLATEFORCE:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializePlateLoad;
                        }
                        break;
                    case ObjectType.LOADCOMBINATION:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeLoadCombination;
                        }
                        break;
                    case ObjectType.LOADCOMB_ITEM:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeLoadCombItem;
                        }
                        break;
                    case ObjectType.SUPPORT_POINT:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeSupportPoint;
                        }
                        break;
                    case ObjectType.STRUCTURAL_RIGIDBODY:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeRigidBody;
                        }
                        break;
                    case ObjectType.MASSDIRECTION:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeMassDirection;
                        }
                        break;
                    case ObjectType.MASSGROUP:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeMassGroup;
                        }
                        break;
                    case ObjectType.MASSCASE:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeMassCase;
                        }
                        break;
                    case ObjectType.MASSCOMBINATION:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeMassCombination;
                        }
                        break;
                    case ObjectType.MASSCOMB_ITEM:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeMassCombItem;
                        }
                        break;
                    case ObjectType.Res_Displacement:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeDisplacementResult;
                        }
                        break;
                    case ObjectType.Res_InternalForce:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeForceResult;
                        }
                        break;
                    case ObjectType.Res_LoadCombination:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeLoadCombResult;
                        }
                        break;
                    case ObjectType.Res_MassCombination:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeMassCombResult;
                        }
                        break;
                    case ObjectType.Res_Beam:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeBeamResult;
                        }
                        break;
                    case ObjectType.Res_PointSupport:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializePointSupportResult;
                        }
                        break;
                    case ObjectType.Res_PointSupportLoadComb:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializePointSupportLoadCombResult;
                        }
                        break;
                    case ObjectType.Res_PointReaction:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializePointReaction;
                        }
                        break;
                    case ObjectType.Des_Steel:
                        {
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>)DeserializeDesignSteel;
                        }
                        break;
                    // INVALID_OBJ still gets an entry, so a lookup for it succeeds; the failure
                    // only comes when the function is invoked and throws ApplicationException.
                    case ObjectType.INVALID_OBJ:
                        {
                            // For this lambda the return type read at registration is ModelObject
                            // itself, since the lambda's method returns the delegate's return
                            // type.
                            dlg = (Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>) ((r, o, eh) => 
                            {
                                throw new ApplicationException("You can not deserialize an invalid object!");
                            });
                        }
                        break;
                }

                // Skips the values that had no matching case.
                if (dlg != null)
                {
                    // `GetMethodInfo().ReturnType` records the concrete type declared by the
                    // deserializer method, which may be a subtype of ModelObject, alongside the
                    // delegate.
                    deserializerFunctions.Add(descType, new KeyValuePair<Type, Func<ICSDBReader, ObjDesc, BasicErrorHandler, ModelObject>>(dlg.GetMethodInfo().ReturnType, dlg));
                }
            }

            // The table is assigned before the assembly scan, so it is already in place while the
            // constructors and `AddDeserializationTarget` calls below run.
            CurrentDeserializerFunctions = deserializerFunctions;

            // `GetAssemblies` returns only the assemblies already loaded into the domain at this
            // moment; assemblies loaded later are not scanned.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // The match below is made on the simple assembly name, not on the full identity.
            string definedIn = typeof(ModelObject).Assembly.GetName().Name;

            // Keeps the assembly that defines ModelObject and any assembly that lists it among its
            // direct references. An assembly that reaches it only through another assembly is not
            // included.
            var typesToRegister =
            from a in assemblies
            where a.GetName().Name == definedIn ||
                    a.GetReferencedAssemblies().Any(x => x.Name == definedIn)
            from type in a.GetTypes()
            select type;

            // `Distinct` ensures each type is handled once even if it is produced more than once.
            foreach (Type t in typesToRegister.Distinct())
            {
                // Accepts a parameterless instance constructor whether public or not, so types
                // with a private default constructor still qualify.
                ConstructorInfo parCtor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);

                // Requires a ModelObject type, including ModelObject itself, that is not abstract
                // and has the constructor found above. Types failing any of these tests are
                // skipped silently.
                if (typeof(ModelObject).IsAssignableFrom(t) && !t.IsAbstract && parCtor != null)
                {
                    // `Invoke(null)` calls the parameterless constructor once for each qualifying
                    // type, before the type is registered.
                    ModelObject mO = (ModelObject)parCtor.Invoke(null);
                    AddDeserializationTarget(t);
                }
            }
        }
    }
}
