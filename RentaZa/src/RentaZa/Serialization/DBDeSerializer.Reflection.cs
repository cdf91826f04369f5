/*
 * Turns attribute rows read through ICSDBReader into model objects in two ways.
 * BuildDynamicDeserializerMethod inspects a type's public properties once and stores a closure per
 * serialization name. Its returned delegate runs DeserializeBasedOnReflection, which constructs
 * the object, feeds each schema attribute to its closure and keeps unknown ones in DynamicAttrs.
 * The hand-written Deserialize methods instead fill a type-specific proxy, send unlisted
 * attributes to the common fallbacks and finish with proxy.Deserialize. In both paths a
 * SpecificErrorHandler wraps the caller's BasicErrorHandler with the target and schema, so
 * reference and enum errors are reported against that object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using RentaZa.Serialization.Desc;
using RentaZa.Serialization.Diff;
using RentaZa.Serialization.Diff.DiffProxy;
using RentaZa.Serialization.Diff.DynamicDesc;
using RentaZa.Serialization.Errors;
using RentaZa.Serialization.SerializationAtrributes;
using RentaZa.Util.Other;

using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.Serialization.Diff;

using Polygon = NorroRex.ModelObjects.Geometry.Polygon;

namespace NorroRex.Serialization {
    public partial class DBDeSerializer {
        /// <summary>
        /// All reflection and type dispatch happen here, once per type, so the returned delegate
        /// only does dictionary lookups and reader calls. Scalar properties are registered first,
        /// then List&lt;&gt;/IList&lt;&gt; properties, and both go into one dictionary keyed by
        /// serialization name.
        /// </summary>
        public static Func<ICSDBReader, DynamicObjDesc, BasicErrorHandler, ModelObject> BuildDynamicDeserializerMethod(Type targetType) {
            // Only non-list properties are taken here. Grouping by name keeps one PropertyInfo per
            // name, so a property re-declared with new in a derived class, which GetMembers can
            // report more than once, is registered once instead of tripping the duplicate-name
            // check below.
            var propertyInfos = targetType
                                .GetMembers().Where(info => info.MemberType == MemberTypes.Property)
                                .Cast<PropertyInfo>()
                                .Where(prop => !IsListProperty(prop))
                                .GroupBy(prop => prop.Name).Select(hiding => hiding.First());
            // List properties are not grouped by name. A list name reaching the loop twice hits
            // Dictionary.Add with a repeated key, which throws ArgumentException.
            var listPropertyInfos = targetType
                                    .GetMembers().Where(info =>
                                                            info.MemberType == MemberTypes.Property &&
                                                            info is PropertyInfo listProp &&
                                                            IsListProperty(listProp)
                    ).Cast<PropertyInfo>();

            string targetTypeName = targetType.Name;

            var deserializers =
                new Dictionary<string, Action<object, ICSDBReader, DynamicAttrDesc, IErrorHandler>>();
            foreach (var singleProp in propertyInfos) {
                // Keys must match DynamicAttrDesc.AttrName exactly, because
                // DeserializeBasedOnReflection looks them up by that string.
                string serializationName = CustomSerializedNameAttribute.GetSerializationName(singleProp);

                var setter = DynamicMethodUtil.BuildSetter(targetType, singleProp);

                var deserializerMethodName = "GetObject";
                Type deserializationTargetType = singleProp.PropertyType;

                // With a converter, the reader call is chosen from the converter's first parameter
                // type, and the wrapped setter hands the converted value to the real setter. For
                // example, a property whose converter takes an int is read with GetInt32 even when
                // the property itself is not an int.
                if (_propertyConverters.ContainsKey(singleProp)) {
                    var originalSetter = setter;

                    var converter = _propertyConverters[singleProp].GetMethodInfo();
                    deserializationTargetType = converter.GetParameters()[0].ParameterType;

                    // Invoking with a null target means the converter method must be static.
                    // originalSetter is copied so that the lambda does not call itself through the
                    // reassigned setter variable.
                    setter = (obj, v) => { originalSetter(obj, converter.Invoke(null, new object[] {v})); };
                }

                // Branch order matters because these tests run from the target side. A target of
                // object, or an interface that int implements, already matches the int branch. The
                // IModelObject and enumerable checks further down run the other way and accept any
                // type implementing them.
                if (deserializationTargetType.IsAssignableFrom(typeof(int))) {
                    deserializerMethodName = "GetInt32";
                } else if (deserializationTargetType.IsAssignableFrom(typeof(float))) {
                    deserializerMethodName = "GetFloat";
                } else if (deserializationTargetType.IsAssignableFrom(typeof(double))) {
                    deserializerMethodName = "GetDouble";
                } else if (deserializationTargetType.IsAssignableFrom(typeof(Color))) {
                    deserializerMethodName = "GetColor";
                } else if (deserializationTargetType.IsAssignableFrom(typeof(bool))) {
                    deserializerMethodName = "GetBool";
                } else if (deserializationTargetType.IsAssignableFrom(typeof(Guid))) {
                    deserializerMethodName = "GetGuid";
                } else if (deserializationTargetType.IsAssignableFrom(typeof(string))) {
                    deserializerMethodName = "GetString";
                } else if (typeof(IModelObject).IsAssignableFrom(deserializationTargetType)) {
                    deserializerMethodName = "GetObject";
                } else if (typeof(IEnumerable<IModelObject>).IsAssignableFrom(deserializationTargetType)) {
                    deserializerMethodName = "GetObject";
                } else if (typeof(Enum).IsAssignableFrom(deserializationTargetType)) {
                    deserializerMethodName = "GetEnum";
                } else {
                    // Unsupported types are not rejected at build time. Their closure throws
                    // NotImplementedException only when the schema actually contains that
                    // attribute.
                    deserializerMethodName = "NotImplemented";
                }

                // This check runs only for scalar properties. It catches, for example, a property
                // renamed through CustomSerializedNameAttribute to another property's name.
                if (deserializers.ContainsKey(serializationName)) {
                    throw new ApplicationException(
                            $"There are more property with the same name or custom name '{serializationName}' in the {targetTypeName} class. "
                        );
                }
                deserializers.Add(
                        serializationName,
                        (o, reader, schema, errorHandler) => {
                            // The method name is fixed when the type is built. Each closure
                            // captures its own copy because the variable is declared inside the
                            // loop body.
                            switch (deserializerMethodName) {
                                case "GetInt32":
                                    setter.Invoke(o, reader.GetInt32(schema));
                                    break;
                                case "GetColor":
                                    setter.Invoke(o, reader.GetColor(schema));
                                    break;
                                case "GetFloat":
                                    setter.Invoke(o, reader.GetFloat(schema));
                                    break;
                                case "GetDouble":
                                    setter.Invoke(o, reader.GetDouble(schema));
                                    break;
                                case "GetBool":
                                    setter.Invoke(o, reader.GetBool(schema));
                                    break;
                                case "GetGuid":
                                    setter.Invoke(o, reader.GetGuid(schema));
                                    break;
                                case "GetString":
                                    setter.Invoke(o, reader.GetString(schema));
                                    break;
                                // The reference is read as IModelObject through the wrapped error
                                // handler, and the setter receives it as an untyped value.
                                case "GetObject":
                                    setter.Invoke(
                                            o,
                                            reader.GetObject<IModelObject>(schema, errorHandler)
                                        );
                                    break;
                                case "NotImplemented":
                                    // This branch is reached only when an attribute with this name
                                    // appears in the schema being read.
                                    throw new NotImplementedException($"The property type: {singleProp.PropertyType} is not implemented.");
                                // Only GetEnum lands here. The enum type captured above tells the
                                // reader which enum to produce.
                                default:
                                    setter.Invoke(
                                            o,
                                            reader.GetEnum(schema, deserializationTargetType, errorHandler)
                                        );
                                    break;
                            }
                        }
                    );
            }

            foreach (var singleListProp in listPropertyInfos) {
                string serializationName = CustomSerializedNameAttribute.GetSerializationName(singleListProp);

                // IsListProperty guarantees a generic List<> or IList<>, so the single type
                // argument is the element type.
                var collectionElementType = singleListProp.PropertyType.GetGenericArguments()[0];

                // BuildAdder is generic in the element type. It is closed over
                // collectionElementType at runtime and invoked as a static method, and the result
                // is cast to an untyped adder that takes the owner and one element.
                var collectionAdder = typeof(DynamicMethodUtil)
                                      .GetMethod(nameof(DynamicMethodUtil.BuildAdder))
                                      .GetGenericMethodDefinition()
                                      .MakeGenericMethod(new Type[] {collectionElementType})
                                      .Invoke(
                                          null,
                                          new object[] {targetType, singleListProp}
                                      ) as Action<object, object>;

                var deserializerMethodName = "GetObject";
                // As with scalars, a converter switches the reader call to its first parameter
                // type. The adder built above for the property's own element type still receives
                // the converted value.
                if (_propertyConverters.ContainsKey(singleListProp)) {
                    var converter = _propertyConverters[singleListProp].GetMethodInfo();

                    var originalAdder = collectionAdder;

                    collectionElementType = converter.GetParameters()[0].ParameterType;
                    collectionAdder = (obj, v) => { originalAdder(obj, converter.Invoke(null, new object[] {v})); };
                }

                // Unlike the scalar path, there is no Color or bool branch, and an unsupported
                // element type throws here when the deserializer is built rather than when data is
                // read.
                if (collectionElementType.IsAssignableFrom(typeof(int))) {
                    deserializerMethodName = "GetInt32";
                } else if (collectionElementType.IsAssignableFrom(typeof(float))) {
                    deserializerMethodName = "GetFloat";
                } else if (collectionElementType.IsAssignableFrom(typeof(double))) {
                    deserializerMethodName = "GetDouble";
                } else if (collectionElementType.IsAssignableFrom(typeof(Guid))) {
                    deserializerMethodName = "GetGuid";
                } else if (collectionElementType.IsAssignableFrom(typeof(string))) {
                    deserializerMethodName = "GetString";
                } else if (typeof(IModelObject).IsAssignableFrom(collectionElementType)) {
                    deserializerMethodName = "GetObject";
                } else if (typeof(Enum).IsAssignableFrom(collectionElementType)) {
                    deserializerMethodName = "GetEnum";
                } else {
                    throw new NotImplementedException(
                                                      $"The property type: {singleListProp.PropertyType} is not implemented."
                                                );
                }

                deserializers.Add(
                        serializationName,
                        (o, reader, schema, errorHandler) => {
                            // Each list call streams elements through the callback, which adds
                            // them one by one to the collection already on o. The collection is
                            // never created here, which is why a null list surfaces as the
                            // NullReferenceException handled in DeserializeBasedOnReflection.
                            switch (deserializerMethodName) {
                                case "GetInt32":
                                    reader.GetInt32List(
                                            schema,
                                            element => { collectionAdder(o, element); }
                                        );
                                    break;
                                case "GetFloat":
                                    reader.GetFloatList(
                                            schema,
                                            element => { collectionAdder(o, element); }
                                        );
                                    break;
                                case "GetDouble":
                                    reader.GetDoubleList(
                                            schema,
                                            element => { collectionAdder(o, element); }
                                        );
                                    break;
                                case "GetGuid":
                                    reader.GetGuidList(
                                            schema,
                                            element => { collectionAdder(o, element); }
                                        );
                                    break;
                                case "GetString":
                                    reader.GetStringList(
                                            schema,
                                            element => { collectionAdder(o, element); }
                                        );
                                    break;
                                case "GetObject":
                                    reader.GetObjectList<IModelObject>(
                                            schema,
                                            element => { collectionAdder(o, element); },
                                            errorHandler
                                        );
                                    break;
                                // For enum elements, CreateAdder gives GetEnumList the
                                // Action<Enum> it expects, forwarding each element to the untyped
                                // adder.
                                default:
                                    reader.GetEnumList(
                                            schema,
                                            collectionElementType,
                                            CreateAdder<Enum>(
                                                   collectionAdder,
                                                   o
                                            ),
                                            errorHandler
                                        );
                                    break;
                            }
                        }
                    );
            }
            // The dictionary and target type are captured, so every call of the returned delegate
            // reuses the same closures.
            return (reader, schema, errorHandler) =>
                           DeserializeBasedOnReflection(reader, schema, errorHandler, deserializers, targetType);
        }

        /// <summary>
        /// Only List&lt;T&gt; and IList&lt;T&gt; count as lists. Arrays, ICollection&lt;T&gt; and
        /// other generic types take the scalar path.
        /// </summary>
        private static bool IsListProperty(PropertyInfo prop) {
            return prop.PropertyType.IsGenericType
                && (prop.PropertyType.GetGenericTypeDefinition() == typeof(List<>) || prop.PropertyType.GetGenericTypeDefinition() == typeof(IList<>));
        }

        /// <summary>
        /// Adapts the untyped adder to a typed callback bound to one target object.
        /// </summary>
        private static Action<T> CreateAdder<T>(Action<object, object> collectionAdder, object targetObj) where T: Enum {
            return element => {
                       collectionAdder(targetObj, element);
                   };
        }
        

        /// <summary>
        /// Reading is driven by the schema, not the type. Each attribute in AttrDescList is handled
        /// in schema order, and a property with no matching attribute keeps whatever the
        /// constructor set.
        /// </summary>
        public static ModelObject DeserializeBasedOnReflection(
                ICSDBReader reader,
                DynamicObjDesc schema,
                BasicErrorHandler errorHandler,
                Dictionary<string, Action<object, ICSDBReader, DynamicAttrDesc, IErrorHandler>>
                        propertyDeserializers,
                Type targetType
            ) {
            // The target type needs a public parameterless constructor and must derive from
            // ModelObject; otherwise this fails before any attribute is read.
            var result =
                    (ModelObject)targetType.GetConstructor(Type.EmptyTypes).Invoke(null);


            // Errors raised while reading are reported against a DynamicProxy for the target type
            // and this schema.
            var specificErrorHandler = new SpecificErrorHandler(
                                                                 new DynamicProxy(targetType),
                                                                 schema,
                                                                 errorHandler
                                                             );
       
            foreach (var attributeDesc in schema.AttrDescList) {
                // Attributes that no property claims are kept rather than dropped, stored in
                // DynamicAttrs under their schema name.
                if (!propertyDeserializers.ContainsKey(attributeDesc.AttrName)) {
                    result.DynamicAttrs.Add(attributeDesc.AttrName, reader.GetDynamicAttr(attributeDesc));
                    continue;
                }

                try {
                    propertyDeserializers[attributeDesc.AttrName](
                            result, reader, attributeDesc, specificErrorHandler
                        );
                } catch (NullReferenceException e) {
                    throw new ApplicationException(
                            "NullReference expection while deserializing "
                          + attributeDesc.AttrName
                          + " make sure it is initialized to a collection",
                            e);
                }
            }

            // The populated object goes through the caller's error handler, and whatever
            // ModelObject that returns is the result.
            return errorHandler.TryDeserializingDynamic(result, schema);
        }

        private static ObjProxy DeserializeDynamicObject(
                ICSDBReader reader,
                DynamicSchema schema,
                DynamicObjDesc objDesc,
                BasicErrorHandler errorHandler,
                Dictionary<Guid, IModelObject> context
            ) {
            // Builds the proxy straight from the reader, using the schema, the object descriptor
            // and the Guid-keyed context of already known objects.
            var result = ObjProxy.InitFromReader(schema, objDesc, reader, context);

            return result;
        }

        #region deserialization private methods

        /// <summary>
        /// This is the fallback for every typed deserializer. Both spellings of the instance GUID
        /// attribute set InstanceGuid, the owner GUID sets OwnerGuid, and everything else is kept
        /// in DynamicAttrs.
        /// </summary>
        private static void DeserializeCommonAttribs(
                ICSDBReader reader, IDeserializationProxy proxy, DynamicAttrDesc attr
            ) {
            switch (attr.AttributeName) {
                case (AttributeName.INSTANCE_GUID):
                case (AttributeName.InstanceGuid):
                    proxy.InstanceGuid = reader.GetGuid(attr);
                    break;
                case (AttributeName.OwnerGuid):
                    proxy.OwnerGuid = reader.GetGuid(attr);
                    break;
                default:
                    // read dynamic attribute
                    proxy.DynamicAttrs.Add(attr.AttrName, reader.GetDynamicAttr(attr));
                    break;
            }
        }

        /// <summary>
        /// Adds layer resolution on top of DeserializeCommonAttribs for layered proxies. The layer
        /// is read as an object reference, so failures go through the error handler like other
        /// references.
        /// </summary>
        private static void DeserializeLayeredCommonAttribs<T>(
                ICSDBReader reader,
                ModelObject.CSModelObjectLayeredProxy<T> proxy,
                DynamicAttrDesc attr,
                IErrorHandler errorHandler
            ) where T : ModelObjectWithLayer {
            if (attr.AttributeName == AttributeName.LayerID) {
                proxy.Layer = reader.GetObject<ILayer>(attr, errorHandler);
                return;
            }

            DeserializeCommonAttribs(reader, proxy, attr);
        }

        #endregion

        #region model object deserializers

        /// <summary>
        /// Every typed deserializer follows the same steps: create the proxy, wrap the base error
        /// handler with it and the schema, fill proxy fields per attribute in schema order, then
        /// let proxy.Deserialize build the model object. A repeated attribute overwrites the
        /// earlier value.
        /// </summary>
        public static NorroRex.ModelObjects.General.Style DeserializeStyle(
                ICSDBReader reader,
                ObjDesc schema,
                BasicErrorHandler errorHandler
           ) {
            var proxy = new NorroRex.ModelObjects.General.Style.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(
                                                                 proxy,
                                                                 schema,
                                                                 errorHandler
                                                             );

            foreach (var attributeDesc in schema.AttrDescList) {
                // Style uses the non-layered fallback, so a LayerID attribute here ends up in
                // DynamicAttrs.
                switch (attributeDesc.AttributeName) {
                    case AttributeName.STYLE_Diffuse:
                        proxy.Color = reader.GetColor(attributeDesc);
                        break;
                    case AttributeName.STYLE_LineType:
                        proxy.LineType = reader.GetInt32(attributeDesc);
                        break;
                    case AttributeName.STYLE_LineWidth:
                        proxy.LineWidth = reader.GetFloat(attributeDesc);
                        break;
                    case AttributeName.STYLE_Transparency:
                        proxy.Transparency = reader.GetFloat(attributeDesc);
                        break;
                    case AttributeName.STYLE_ForObj:
                        // Enum reads get the specific handler, so an unrecognised stored value is
                        // reported against this style.
                        proxy.ForObjType = reader.GetEnum<ObjectType>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.STYLE_ByAttrib:
                        proxy.ByAttrib = reader.GetEnum<AttributeName>(attributeDesc, specificErrorHandler);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, proxy, attributeDesc);
                        break;
                }
            }

            // The proxy, not this method, turns the collected fields into the Style, using the
            // same handler for any errors.
            return proxy.Deserialize(specificErrorHandler);
        }

        public static NorroRex.ModelObjects.General.Layer DeserializeLayer(
                ICSDBReader reader,
                ObjDesc schema,
                BasicErrorHandler errorHandler
            ) {
            // Layer also uses the non-layered fallback, so only GUIDs are read specially besides
            // the fields below.
            var proxy = new NorroRex.ModelObjects.General.Layer.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(
                                                                 proxy,
                                                                 schema,
                                                                 errorHandler
                                                             );

            foreach (var attributeDesc in schema.AttrDescList) {
                switch (attributeDesc.AttributeName) {
                    case AttributeName.LAYER_Name:
                        proxy.Name = reader.GetString(attributeDesc);
                        break;
                    case AttributeName.LAYER_Visible:
                        proxy.Visible = reader.GetBool(attributeDesc);
                        break;
                    case AttributeName.LAYER_Locked:
                        proxy.Locked = reader.GetBool(attributeDesc);
                        break;
                    case AttributeName.LAYER_UseTypeStyle:
                        proxy.UseTypeStyle = reader.GetBool(attributeDesc);
                        break;
                    // The style is held by reference and resolved through GetObject rather than
                    // read inline.
                    case AttributeName.StyleID:
                        proxy.Style = reader.GetObject<NorroRex.ModelObjects.General.Style>(attributeDesc, specificErrorHandler);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, proxy, attributeDesc);
                        break;
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }

        public static GlobalSettingsObject DeserializeGlobalSettingsObj(
                ICSDBReader reader,
                ObjDesc schema,
                BasicErrorHandler errorHandler
            ) {
            var proxy = new GlobalSettingsObject.DeserializationProxy();

            var specificErrorHandler = new SpecificErrorHandler(
                                                                 proxy,
                                                                 schema,
                                                                 errorHandler
                                                             );

            foreach (var attributeDesc in schema.AttrDescList) {
                // Only the self-weight load case is read specially. Every other attribute,
                // including LayerID, goes to the common fallback.
                if (attributeDesc.AttributeName == AttributeName.GLOBAL_SelfWeightCaseID) {
                    proxy.SelfWeightCase = reader.GetObject<LoadCase>(attributeDesc, specificErrorHandler);
                    continue;
                }

                DeserializeCommonAttribs(reader, proxy, attributeDesc);
            }
            return proxy.Deserialize(specificErrorHandler);
        }

        public static NorroRex.ModelObjects.Geometry.Node DeserializeCSPoint(
                ICSDBReader reader,
                ObjDesc schema,
                BasicErrorHandler errorHandler
            ) {
            // Unlisted attributes go to the layered fallback, so LayerID becomes the point's
            // layer.
            var proxy = new NorroRex.ModelObjects.Geometry.Node.CSPoint3dProxy();

            var specificErrorHandler = new SpecificErrorHandler(
                                                                 proxy,
                                                                 schema,
                                                                 errorHandler
                                                             );

            foreach (var attributeDesc in schema.AttrDescList) {
                switch (attributeDesc.AttributeName) {
                    case AttributeName.POINT_X:
                        proxy.X = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.POINT_Y:
                        proxy.Y = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.POINT_Z:
                        proxy.Z = reader.GetDouble(attributeDesc);
                        break;
                    default:
                        DeserializeLayeredCommonAttribs(reader, proxy, attributeDesc, specificErrorHandler);
                        break;
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }

        public static NorroRex.ModelObjects.Geometry.CoordinateSystem DeserializeCSMatrix(
                ICSDBReader reader,
                ObjDesc schema,
                BasicErrorHandler errorHandler
            ) {
            // Each of the twelve MATRIX_ attributes fills the proxy field with matching letters. A
            // missing one leaves that field at the proxy's initial value. The non-layered fallback
            // is used, so LayerID goes to DynamicAttrs.
            var proxy = new NorroRex.ModelObjects.Geometry.CoordinateSystem.CSMatrixProxy();

            var specificErrorHandler = new SpecificErrorHandler(
                                                                 proxy,
                                                                 schema,
                                                                 errorHandler
                                                             );

            foreach (var attributeDesc in schema.AttrDescList) {
                switch (attributeDesc.AttributeName) {
                    case AttributeName.MATRIX_XX:
                        proxy.Xx = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_XY:
                        proxy.Xy = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_XZ:
                        proxy.Xz = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_YX:
                        proxy.Yx = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_YY:
                        proxy.Yy = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_YZ:
                        proxy.Yz = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_ZX:
                        proxy.Zx = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_ZY:
                        proxy.Zy = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_ZZ:
                        proxy.Zz = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_OX:
                        proxy.Ox = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_OY:
                        proxy.Oy = reader.GetDouble(attributeDesc);
                        break;
                    case AttributeName.MATRIX_OZ:
                        proxy.Oz = reader.GetDouble(attributeDesc);
                        break;
                    default:
                        DeserializeCommonAttribs(reader, proxy, attributeDesc);
                        break;
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }

        public static Polygon DeserializeCSPolygon(ICSDBReader reader, ObjDesc schema, BasicErrorHandler errorHandler) {
            var proxy = new Polygon.CSPolygonProxy();

            var specificErrorHandler = new SpecificErrorHandler(
                                                                 proxy,
                                                                 schema,
                                                                 errorHandler
                                                             );

            foreach (var attributeDesc in schema.AttrDescList) {
                switch (attributeDesc.AttributeName) {
                    case AttributeName.POLYGON_Type:
                        // C# casts any int to the enum, so the stored number passes to the proxy
                        // unchanged.
                        proxy.Polygon_Type = (POLYGON_type)reader.GetInt32(attributeDesc);
                        break;
                    case AttributeName.POLYGON_MatrixID:
                        // The local coordinate system is a reference resolved through the
                        // polygon's error handler.
                        proxy.LocalCoordSys = reader.GetObject<CoordinateSystem>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.POLYGON_LinesID:
                        // Edges are appended to the proxy's existing collection as the reader
                        // yields them, so that collection must already exist.
                        reader.GetObjectList<IEdge>(attributeDesc, element => {proxy.Edges.Add(element);},specificErrorHandler);
                        break;
                    case AttributeName.POLYGON_HolesID:
                        // Holes are themselves polygons, read as references and appended the same
                        // way as edges.
                        reader.GetObjectList<Polygon>(
                                attributeDesc, element => {proxy.Holes.Add(element);},specificErrorHandler
                            );
                        break;
                    default:
                        // The layered fallback handles LayerID and the GUIDs.
                        DeserializeLayeredCommonAttribs(reader, proxy, attributeDesc, specificErrorHandler);
                        break;
                }
            }

            return proxy.Deserialize(specificErrorHandler);
        }

        public static NorroRex.ModelObjects.Geometry.Line DeserializeCSLine(
                ICSDBReader reader,
                ObjDesc schema,
                BasicErrorHandler errorHandler
            ) {
            // Both endpoints and the coordinate system are references resolved through GetObject
            // with this line's error handler. Everything else goes to the layered fallback.
            var proxy = new NorroRex.ModelObjects.Geometry.Line.CSLineProxy();

            var specificErrorHandler = new SpecificErrorHandler(
                                                                 proxy,
                                                                 schema,
                                                                 errorHandler
                                                             );

            foreach (var attributeDesc in schema.AttrDescList) {
                switch (attributeDesc.AttributeName) {
                    case AttributeName.LINE_A:
                        proxy.Start = reader.GetObject<Node>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.LINE_B:
                        proxy.End = reader.GetObject<Node>(attributeDesc, specificErrorHandler);
                        break;
                    case AttributeName.LINE_MatrixID:
                        proxy.CSCoordinateSystem = reader.GetObject<CoordinateSystem>(attributeDesc, specificErrorHandler);
                        break;
                    default:
                        DeserializeLayeredCommonAttribs(reader, proxy, attributeDesc, specificErrorHandler);
                        break;
                }
            }

            // The proxy builds the Line from whatever references were resolved. Any errors still
            // go through the same specific handler.
            return proxy.Deserialize(specificErrorHandler);
        }
        #endregion

    }
}
