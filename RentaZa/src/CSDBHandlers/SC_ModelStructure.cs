/*
 * Turns in-memory model objects into two outputs: a JSON schema that describes every serializable
 * model type, and a stream of attribute records written through an ICSDBWriter. Construction runs
 * PrepareSchema first. It swaps in a CSDBSchemaParser, serializes one blank instance of each
 * eligible ModelObject type found in loaded assemblies, keeps the resulting schema text, and then
 * swaps in a DBBinaryWriter for real data. Each Serialize call records the object's guid in a
 * shared buffer, serializes the objects it depends on, and writes its own attributes; some types
 * then serialize the objects they own. Known types use hand-written attribute lists, and other
 * types use a serializer built by reflection and cached per type. Callers then write the schema,
 * whose metadata is counted from the buffer, and the binary data, which empties the buffer.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Result;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;
using RentaZa.Serialization;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;
using RentaZa.Util.Other;
using System.IO;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;



namespace NorroRex.Serialization
{
    /// <summary>
    /// All Serialize overloads share this instance's state: the current writer, the guid buffer
    /// that prevents duplicate records and ends reference cycles, the cache of reflection-built
    /// serializers, and the numeric type ids assigned to those serializers. The schema and the
    /// binary data written by one instance use the same id numbering, so both outputs should come
    /// from the same DBSerializer.
    /// </summary>
    public class DBSerializer : ISerializer
    {
        /// <summary>
        /// Starts null on every new instance, so the constructor's check always runs PrepareSchema.
        /// Afterwards it keeps the parser whose Schema was turned into schemaBuffer.
        /// </summary>
        private CSDBSchemaParser schemaParser = null;

        /// <summary>
        /// Copies the buffer into a new dictionary. Callers can see which objects were serialized
        /// since the last clear, but cannot add or remove entries in the buffer itself; the values
        /// are the same object references. Right after construction or after WriteBinaryData the
        /// copy is empty, because both of those clear the buffer.
        /// </summary>
        public IReadOnlyDictionary<Guid, ISerializable> GetBufferedObjects()
        {
            return bufferedObjects.ToDictionary(
                kv => kv.Key,
                kv => kv.Value
            );
        }


        /// <summary>
        /// The writer every Serialize overload writes to. Replacing it redirects all later output.
        /// SerializeBase tests this property for CSDBSchemaParser to decide whether an empty owner
        /// is allowed, and WriteBinaryData expects a DBBinaryWriter here when it runs.
        /// </summary>
        public ICSDBWriter Serializer { get { return serializer; } set { serializer = value; } }

        /// <summary>
        /// The owner that SerializeBase writes for objects whose OwnerGuid is Guid.Empty when the
        /// writer is not a schema parser. If it is null in that situation, serialization throws
        /// before the owner attribute is written.
        /// </summary>
        public Guid? DefaultOwnerGuid { get; set; }




        static DBSerializer()
        {
        }


        /// <summary>
        /// Caches a reflection-built serializer for a runtime type unless the type carries
        /// DontSerialize. For an excluded type nothing is stored. Serialize then finds no entry,
        /// writes nothing for that object, and repeats this attribute check on every later call for
        /// the same type. The caller tests ContainsKey first, because Dictionary.Add throws when
        /// the key is already present.
        /// </summary>
        private void AddSerializationTarget(Type type)
        {
            if (type.GetCustomAttribute<DontSerialize>() == null)
            {
                var serializer = BuildDynamicSerializer(type);
                dynamicSerializers.Add(type, serializer);
            }
        }

        /// <summary>
        /// Reflection path for model objects. The guid check comes first and also records the
        /// object, so a second call with the same instance returns at once and a cycle through
        /// references stops here. The first object of each runtime type builds and caches that
        /// type's serializer. The cached delegate writes the base attributes and then the
        /// properties. Objects that point back at this one as owner are serialized after its
        /// record.
        /// </summary>
        public void Serialize(ModelObject obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            var objType = obj.GetType();

            // Built lazily per exact runtime type. A subclass gets its own property list and its
            // own dynamic type id rather than sharing its base class's.
            if (!dynamicSerializers.ContainsKey(objType))
                AddSerializationTarget(objType);

            Action<ModelObject, ICSDBWriter> ser;
            if (dynamicSerializers.TryGetValue(objType, out ser))
            {
                // SerializeBackRefs runs only after the delegate has finished, so owned objects
                // come after this object's attributes in the output. If no delegate exists because
                // the type is marked DontSerialize, neither step runs.
                ser(obj, serializer);
                SerializeBackRefs(obj);
            }
        }


        /// <summary>
        /// Keeps a property only if it lacks DontSerialize and its public getter is an instance
        /// method. Static properties belong to the type, not to the object, so they are left out of
        /// each record.
        /// </summary>
        static bool FilterSerializableProperty(PropertyInfo prop)
        {
            return
                prop.GetCustomAttribute<DontSerialize>() == null &&
               !prop.GetGetMethod().IsStatic;
        }


        /// <summary>
        /// Builds one delegate per supported property, then wraps them in a delegate that first
        /// writes the base attributes under a fresh dynamic type id and then runs each property
        /// delegate in the order GetProperties returned the properties. Property types are tested
        /// in a fixed order, and the first match decides the attribute value type. A property whose
        /// type matches nothing gets no delegate and is omitted without any error. As a side effect
        /// this method takes the next id from _nextDynamicTypeID and records the type's
        /// serialization name for the schema parser.
        /// </summary>
        Action<ModelObject, ICSDBWriter> BuildDynamicSerializer(Type type)
        {
            var propSerializers = new List<Action<ModelObject, ICSDBWriter>>();

            string serializationTypeName;
            // GetProperties with no arguments returns public instance and static properties,
            // including inherited ones. The filter drops the static ones and those marked
            // DontSerialize.
            foreach (var prop in type.GetProperties().Where(p => FilterSerializableProperty(p)))
            {
                string attrName;
                Func<object, object> getter;

                // SerializeBase writes InstanceGuid and OwnerGuid for every object. Skipping them
                // here keeps each record from containing those attributes twice.
                if (prop.Name == "InstanceGuid") continue;
                if (prop.Name == "OwnerGuid") continue;



                // The attribute name comes from the GetSerializationName extension and is captured
                // by the lambda below, so the name is computed once per type rather than once per
                // object.
                attrName = prop.GetSerializationName();


                // The getter is built once per property and captured by the lambda. At call time
                // it takes the model object and returns the value as object, which each branch
                // casts back to the property's own type before picking a SerializeAttr overload.
                getter = DynamicMethodUtil.BuildGetter(type, prop);


                // Starts null and is set by at most one of the branches below. It stays null for
                // property types none of them accept, which is how unsupported properties are
                // dropped.
                Action<ModelObject, ICSDBWriter> ser = null;

                // Enum and bool are tested in their own if statements, separate from the else-if
                // chain that begins with int. Neither an enum type nor bool passes any test in
                // that chain, so the delegate set here is kept. For example, a property of some
                // enum type is written as eINT through the overload that takes an Enum.
                if (typeof(Enum).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eINT, (Enum)getter(obj));

                    };
                }

                if (typeof(bool).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eINT, (bool)getter(obj));
                    };
                }

                // typeof(int).IsAssignableFrom holds only when the property type is exactly int,
                // so the unboxing cast in the lambda cannot fail on type. The value is written as
                // eINT with Unit.noUnit. Float, double, string and Guid follow the same pattern
                // with their own value types.
                if (typeof(int).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eINT, (int)getter(obj), Unit.noUnit);
                    };
                }
                else if (typeof(float).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eFLOAT, (float)getter(obj), Unit.noUnit);
                    };
                }
                else if (typeof(double).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eDOUBLE, (double)getter(obj), Unit.noUnit);
                    };
                }
                else if (typeof(string).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eSTRING, (string)getter(obj));
                    };
                }
                else if (typeof(System.Guid).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eGUID, (System.Guid)getter(obj));
                    };
                }
                else if (typeof(NorroRex.MathObjects.Color).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eARGB, (NorroRex.MathObjects.Color)getter(obj));
                    };
                }
                else if (typeof(NorroRex.ModelObjects.IModelObject).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eGUID, (NorroRex.ModelObjects.IModelObject)getter(obj));
                    };
                }
                else if (typeof(IEnumerable<int>).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eINTARR, (IEnumerable<int>)getter(obj), Unit.noUnit);
                    };
                }
                else if (typeof(IEnumerable<Enum>).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                        serializer.SerializeAttr(attrName, AttrValueType.eINTARR, (IEnumerable<Enum>)getter(obj));
                }
                else if (typeof(IEnumerable<float>).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eFLOATARR, (IEnumerable<float>)getter(obj), Unit.noUnit);
                    };
                }
                else if (typeof(IEnumerable<double>).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                    {
                        serializer.SerializeAttr(attrName, AttrValueType.eDOUBLEARR, (IEnumerable<double>)getter(obj), Unit.noUnit);
                    };
                }
                else if (typeof(IEnumerable<string>).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                        serializer.SerializeAttr(attrName, AttrValueType.eSTRINGARR, (IEnumerable<string>)getter(obj));
                }
                else if (typeof(IEnumerable<Guid>).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                        serializer.SerializeAttr(attrName, AttrValueType.eGUIDARR, (IEnumerable<Guid>)getter(obj));
                }
                else if (typeof(IEnumerable<IModelObject>).IsAssignableFrom(prop.PropertyType))
                {
                    ser = (obj, serializer) =>
                        serializer.SerializeAttr(attrName, AttrValueType.eGUIDARR, (IEnumerable<IModelObject>)getter(obj));
                }
                else if (prop.PropertyType.IsGenericType)
                {
                    var rawGenericType = prop.PropertyType.GetGenericTypeDefinition();

                    if (rawGenericType == typeof(IEnumerable<>) || rawGenericType == typeof(ICollection<>))
                    {
                        var underlyingType = prop.PropertyType.GenericTypeArguments.First();

                        if (typeof(Enum).IsAssignableFrom(underlyingType))
                        {
                            // The writer's generic SerializeAttr is looked up inside the delegate,
                            // on the writer passed at call time. The same cached delegate
                            // therefore resolves the method on the schema parser during
                            // PrepareSchema and on the binary writer afterwards. The match needs
                            // three parameters named attrName, attrValueType and value, and First
                            // throws if the writer has no such method.
                            ser = (obj, serializer) =>
                            {
                                var gotten = getter(obj);
                                var genericSerMethod = serializer.GetType()
                                                               .GetMethods()
                                                               .Where(m =>
                                                                       m.IsGenericMethod &&
                                                                       m.Name == "SerializeAttr" &&
                                                                       m.GetParameters().Count() == 3 &&
                                                                       m.GetParameters()[0].Name == "attrName" &&
                                                                       m.GetParameters()[0].ParameterType == typeof(string) &&
                                                                       m.GetParameters()[1].Name == "attrValueType" &&
                                                                       m.GetParameters()[1].ParameterType == typeof(AttrValueType) &&
                                                                       m.GetParameters()[2].Name == "value"
                                                                     )
                                                               .First()
                                                               .MakeGenericMethod(new Type[] { underlyingType });

                                // MakeGenericMethod closes the method over the collection's
                                // element type. For example, an ICollection<SomeEnum> property
                                // invokes SerializeAttr<SomeEnum>, and the collection is passed
                                // with eENUMARR.
                                genericSerMethod.Invoke(serializer, new object[] { attrName, AttrValueType.eENUMARR, gotten });
                            };

                        }
                    }
                }

                // Only matched properties contribute. The composed delegate below runs them in
                // this list's order.
                if (ser != null)
                    propSerializers.Add(ser);
            }

            {
                // Each call takes a new id, and ids start above the largest ObjectType value, so a
                // dynamic type never shares a number with an ObjectType member. The mapping to the
                // serialization name is added before the returned delegate can run. The schema
                // parser's lookup, created in PrepareSchema, therefore finds an entry for every id
                // that reaches it from here.
                int objId = _nextDynamicTypeID++;
                serializationTypeName = type.GetSerializationName();

                dynamicObjIDtoTypeName.Add(objId, serializationTypeName);

                // The composed delegate captures objId and propSerializers. Every object of this
                // type gets the same id and the same property order, and the base attributes
                // always come before the properties.
                Action<ModelObject, ICSDBWriter> ser = (obj, serializer) =>
                {
                    SerializeBase(obj, objId);

                    foreach (var propSer in propSerializers)
                    {
                        propSer(obj, serializer);
                    }
                };

                return ser;
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this value is set before
        /// PrepareSchema assigns any id. For example, if the largest ObjectType member had the
        /// value 90, the first type built by BuildDynamicSerializer would get 91 and the next 92.
        /// Max throws on an empty sequence, so ObjectType must define at least one member.
        /// </summary>
        int _nextDynamicTypeID = (int)Enum.GetValues(typeof(ObjectType)).Cast<ObjectType>().Max() + 1;



        /// <summary>
        /// Writes the attributes every record starts with: the type id, the instance guid and the
        /// owner guid. The objectType parameter is an int so that it can hold both ObjectType
        /// members and dynamic ids from BuildDynamicSerializer.
        /// </summary>
        private void SerializeBase(ModelObject obj, int objectType)
        {
            // Each non-null target in Refs is serialized before any attribute of this object, so
            // referenced objects appear earlier in the output than the object that points at them.
            // Null targets are skipped by ?., and targets that are already buffered return at once
            // from their guid check.
            foreach (var mdlObjRef in obj.Refs)
            {
                mdlObjRef.Get?.Serialize(this);
            }

            // Every record carries its type id under this one attribute name, whether the id comes
            // from ObjectType or from the dynamic counter.
            serializer.SerializeAttr("INVALID_ATTR", AttrValueType.eINT, (int)objectType, Unit.noUnit);
            serializer.SerializeAttr("InstanceGuid", AttrValueType.eGUID, obj.InstanceGuid);

            // The owner rule is skipped while the writer is the schema parser, so the blank
            // instances created by PrepareSchema have their OwnerGuid written as it is, even if it
            // is empty. For data, an empty OwnerGuid is replaced by DefaultOwnerGuid, and the call
            // throws when no default is set. Example: an object with OwnerGuid equal to Guid.Empty
            // and DefaultOwnerGuid g is written with owner g; an object with a non-empty OwnerGuid
            // keeps it and the default is ignored.
            if (!(this.Serializer is CSDBSchemaParser) && obj.OwnerGuid == Guid.Empty)
            {
                if (DefaultOwnerGuid is null) throw new Exception("Empty owner guid!");
                serializer.SerializeAttr("OwnerGuid", AttrValueType.eGUID, DefaultOwnerGuid ?? new Guid());
            }
            else
                serializer.SerializeAttr("OwnerGuid", AttrValueType.eGUID, obj.OwnerGuid);

        }

        /// <summary>
        /// Serializes every object that references this one with eOwnedBy, after this object's own
        /// record. Each holder runs its own Serialize. When a holder's Refs lead back to this
        /// owner, the owner is already buffered and returns at once, so the recursion ends.
        /// </summary>
        private void SerializeBackRefs(ModelObject obj)
        {
            foreach (var br in obj.GetBackRefsWhere(eReferenceType.eOwnedBy))
            {
                br.ReferenceHolder.Serialize(this);
            }
        }

        /// <summary>
        /// Base record for objects that carry a Layer. The layer is serialized first, and
        /// Serialize(Layer) in turn serializes its Style. Then the common base attributes are
        /// written, and LayerID is written last.
        /// </summary>
        private void SerializeLayeredBase(ModelObjectWithLayer obj, ObjectType objectType)
        {
            if (obj.Layer != null)
                obj.Layer.Serialize(this);

            this.SerializeBase(obj, (int)objectType);
            this.serializer.SerializeAttr("LayerID", AttrValueType.eGUID, obj?.Layer);
        }






        /// <summary>
        /// Style has no dependencies, so only the guid check comes before the base attributes.
        /// LineType is an enum cast to int and written with the int overload, while Color uses
        /// eARGB.
        /// </summary>
        public void Serialize(Style obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.STYLE);
            this.serializer.SerializeAttr("STYLE_Diffuse", AttrValueType.eARGB, obj.Color);

            this.serializer.SerializeAttr("STYLE_LineType", AttrValueType.eINT, (int)obj.LineType, Unit.noUnit);
            this.serializer.SerializeAttr("STYLE_LineWidth", AttrValueType.eFLOAT, obj.LineWidth, Unit.noUnit);
            this.serializer.SerializeAttr("STYLE_Transparency", AttrValueType.eFLOAT, obj.Transparency, Unit.noUnit);
        }

        /// <summary>
        /// The style is serialized before the layer, so it appears earlier in the output and
        /// StyleID refers to an object already written. The three bool flags are written as eINT
        /// through the bool overload.
        /// </summary>
        public void Serialize(Layer obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Style != null)
                obj.Style.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.LAYER);
            this.serializer.SerializeAttr("StyleID", AttrValueType.eGUID, obj.Style);
            this.serializer.SerializeAttr("LAYER_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("LAYER_Visible", AttrValueType.eINT, obj.Visible);
            this.serializer.SerializeAttr("LAYER_Locked", AttrValueType.eINT, obj.Locked);
            this.serializer.SerializeAttr("LAYER_UseTypeStyle", AttrValueType.eINT, obj.UseTypeStyle);
        }

        /// <summary>
        /// Pixel sizes and millimetre sizes are both written as eINT; the millimetre sizes are
        /// tagged Unit.mm. The image goes through the ePNG overload.
        /// </summary>
        public void Serialize(DocPicture obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.DOC_PICTURE);
            this.serializer.SerializeAttr("DOC_PICTURE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("DOC_PICTURE_WidthPix", AttrValueType.eINT, obj.WidthPixels, Unit.noUnit);
            this.serializer.SerializeAttr("DOC_PICTURE_HeightPix", AttrValueType.eINT, obj.HeightPixels, Unit.noUnit);
            this.serializer.SerializeAttr("DOC_PICTURE_WidthMM", AttrValueType.eINT, obj.WidthMM, Unit.mm);
            this.serializer.SerializeAttr("DOC_PICTURE_HeightMM", AttrValueType.eINT, obj.HeightMM, Unit.mm);
            this.serializer.SerializeAttr("DOC_PICTURE_Data", AttrValueType.ePNG, obj.Image);
        }

        /// <summary>
        /// Start node, end node and local coordinate system are each serialized before the line,
        /// but only when set. LINE_A, LINE_B and LINE_MatrixID are then written whether or not the
        /// value is null. The layer comes from SerializeLayeredBase.
        /// </summary>
        public void Serialize(Line obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.StartNode != null)
                obj.StartNode.Serialize(this);
            if (obj.EndNode != null)
                obj.EndNode.Serialize(this);
            if (obj.LocalCoordinateSystem != null)
                obj.LocalCoordinateSystem.Serialize(this);

            this.SerializeLayeredBase(obj, ObjectType.LINE);

            this.serializer.SerializeAttr("LINE_A", AttrValueType.eGUID, obj.StartNode);
            this.serializer.SerializeAttr("LINE_B", AttrValueType.eGUID, obj.EndNode);
            this.serializer.SerializeAttr("LINE_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
        }

        /// <summary>
        /// Coordinates are written as doubles tagged Unit.mm. Apart from its layer, which
        /// SerializeLayeredBase serializes first, this method serializes no other object.
        /// </summary>
        public void Serialize(Node obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeLayeredBase(obj, ObjectType.POINT);
            this.serializer.SerializeAttr("POINT_X", AttrValueType.eDOUBLE, obj.X, Unit.mm);
            this.serializer.SerializeAttr("POINT_Y", AttrValueType.eDOUBLE, obj.Y, Unit.mm);
            this.serializer.SerializeAttr("POINT_Z", AttrValueType.eDOUBLE, obj.Z, Unit.mm);
        }

        /// <summary>
        /// Writes the twelve components of obj.Value: the X, Y and Z axis vectors component by
        /// component, then the origin O, all as doubles tagged Unit.mm. Example: an X axis of
        /// (1,0,0) gives MATRIX_XX=1, MATRIX_XY=0 and MATRIX_XZ=0.
        /// </summary>
        public void Serialize(CoordinateSystem obj)
        {
            if (IsRedundancyInBufferedObjects(obj))
                return;

            this.SerializeBase(obj, (int)ObjectType.MATRIX);
            this.serializer.SerializeAttr("MATRIX_XX", AttrValueType.eDOUBLE, obj.Value.X.X, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_XY", AttrValueType.eDOUBLE, obj.Value.X.Y, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_XZ", AttrValueType.eDOUBLE, obj.Value.X.Z, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_YX", AttrValueType.eDOUBLE, obj.Value.Y.X, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_YY", AttrValueType.eDOUBLE, obj.Value.Y.Y, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_YZ", AttrValueType.eDOUBLE, obj.Value.Y.Z, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_ZX", AttrValueType.eDOUBLE, obj.Value.Z.X, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_ZY", AttrValueType.eDOUBLE, obj.Value.Z.Y, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_ZZ", AttrValueType.eDOUBLE, obj.Value.Z.Z, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_OX", AttrValueType.eDOUBLE, obj.Value.O.X, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_OY", AttrValueType.eDOUBLE, obj.Value.O.Y, Unit.mm);
            this.serializer.SerializeAttr("MATRIX_OZ", AttrValueType.eDOUBLE, obj.Value.O.Z, Unit.mm);
        }

        /// <summary>
        /// Follows the same pattern as Line, with an origo node and a Clockwise flag added. All
        /// three nodes and the coordinate system are serialized before the arc's own attributes,
        /// and the bool flag is written as eINT.
        /// </summary>
        public void Serialize(Arc obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.StartNode != null)
                obj.StartNode.Serialize(this);
            if (obj.EndNode != null)
                obj.EndNode.Serialize(this);
            if (obj.OrigoNode != null)
                obj.OrigoNode.Serialize(this);
            if (obj.LocalCoordinateSystem != null)
                obj.LocalCoordinateSystem.Serialize(this);


            this.SerializeLayeredBase(obj, ObjectType.CIRCLEARC);
            this.serializer.SerializeAttr("CIRCLEARC_A", AttrValueType.eGUID, obj.StartNode);
            this.serializer.SerializeAttr("CIRCLEARC_B", AttrValueType.eGUID, obj.EndNode);
            this.serializer.SerializeAttr("CIRCLEARC_C", AttrValueType.eGUID, obj.OrigoNode);
            this.serializer.SerializeAttr("CIRCLEARC_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("CIRCLEARC_Clockwise", AttrValueType.eINT, obj.Clockwise);
        }

        /// <summary>
        /// Each edge and hole is serialized through its own Serialize call before the polygon, so
        /// the GUID arrays written at the end refer to objects that appear earlier in the output. A
        /// polygon with no edges or holes passes empty collections to the two array attributes.
        /// </summary>
        public void Serialize(Polygon obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            foreach (var edge in obj.Edges)
            {
                edge.Serialize(this);
            }
            foreach (var hole in obj.Holes)
            {
                hole.Serialize(this);
            }
            if (obj.LocalCoordinateSystem != null)
                obj.LocalCoordinateSystem.Serialize(this);

            this.SerializeLayeredBase(obj, ObjectType.POLYGON);

            this.serializer.SerializeAttr("POLYGON_Type", AttrValueType.eINT, (int)obj.PolygonType, Unit.noUnit);
            this.serializer.SerializeAttr("POLYGON_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);

            this.serializer.SerializeAttr("POLYGON_LinesID", AttrValueType.eGUIDARR, obj.Edges);
            this.serializer.SerializeAttr("POLYGON_HolesID", AttrValueType.eGUIDARR, obj.Holes);
        }

        /// <summary>
        /// Section, edge and both releases are serialized first, each only when set.
        /// LocalCoordinateSystem and StructuralGroup are written only as references; apart from
        /// SerializeBase's walk of obj.Refs, this method does not serialize them. Objects owned by
        /// the beam follow through SerializeBackRefs.
        /// </summary>
        public void Serialize(Beam obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Section != null)
                obj.Section.Serialize(this);
            if (obj.Edge != null)
                obj.Edge.Serialize(this);
            if (obj.ReleaseStart != null)
                obj.ReleaseStart.Serialize(this);
            if (obj.ReleaseEnd != null)
                obj.ReleaseEnd.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.STRUCTURAL_MEMBER);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_EdgeID", AttrValueType.eGUID, obj.Edge);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_SectionID", AttrValueType.eGUID, obj.Section);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_ReleaseID_A", AttrValueType.eGUID, obj.ReleaseStart);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_ReleaseID_B", AttrValueType.eGUID, obj.ReleaseEnd);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_GroupID", AttrValueType.eGUID, obj.StructuralGroup);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_EccType", AttrValueType.eINT, obj.EccType);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_Eccentricity_Y", AttrValueType.eFLOAT, obj.Eccentricity_Y, Unit.noUnit);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_Eccentricity_Z", AttrValueType.eFLOAT, obj.Eccentricity_Z, Unit.noUnit);
            // Several attribute names differ from their property names: Direction_Deg is stored as
            // STRUCTURAL_MEMBER_Eccentricity_D with Unit.deg, FiniteElementCount as
            // STRUCTURAL_MEMBER_Convergence, and the bow imperfections as GeomImpV and GeomImpW.
            // Searching the output by property name will not find these attributes.
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_Eccentricity_D", AttrValueType.eFLOAT, obj.Direction_Deg, Unit.deg);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_Convergence", AttrValueType.eINT, obj.FiniteElementCount, Unit.noUnit);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_GeomImpV", AttrValueType.eFLOAT, obj.BowImperfectionY, Unit.noUnit);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_GeomImpW", AttrValueType.eFLOAT, obj.BowImperfectionZ, Unit.noUnit);
            this.serializer.SerializeAttr("STRUCTURAL_MEMBER_FE_Type", AttrValueType.eINT, obj.FiniteElementType);


            SerializeBackRefs(obj);
        }

        /// <summary>
        /// Polygon, coordinate system and material are serialized before the plate. StructuralGroup
        /// is written only as a reference. Thickness and AverageEdgeLength are doubles tagged
        /// Unit.noUnit.
        /// </summary>
        public void Serialize(Plate obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;
            if (obj.Polygon != null)
                obj.Polygon.Serialize(this);
            if (obj.LocalCoordinateSystem != null)
                obj.LocalCoordinateSystem.Serialize(this);
            if (obj.Material != null)
                obj.Material.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.STRUCTURAL_PLATE);
            this.serializer.SerializeAttr("STRUCTURAL_PLATE_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("STRUCTURAL_PLATE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("STRUCTURAL_PLATE_PolygonID", AttrValueType.eGUID, obj.Polygon);
            this.serializer.SerializeAttr("STRUCTURAL_PLATE_MaterialID", AttrValueType.eGUID, obj.Material);
            this.serializer.SerializeAttr("STRUCTURAL_PLATE_GroupID", AttrValueType.eGUID, obj.StructuralGroup);
            this.serializer.SerializeAttr("STRUCTURAL_PLATE_Thickness", AttrValueType.eDOUBLE, obj.Thickness, Unit.noUnit);
            this.serializer.SerializeAttr("STRUCTURAL_PLATE_AverageEdgeLength", AttrValueType.eDOUBLE, obj.AverageEdgeLength, Unit.noUnit);
        }




        /// <summary>
        /// Material record with no dependencies. Strengths and elasticity are tagged N_Over_mm2,
        /// the thermal coefficients one_Over_Celsius, Density kg_Over_m3 under the name
        /// STEEL_Gravity, and the thicknesses mm.
        /// </summary>
        public void Serialize(Steel obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;
            this.SerializeBase(obj, (int)ObjectType.STEEL);
            this.serializer.SerializeAttr("STEEL_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("STEEL_Elasticity", AttrValueType.eDOUBLE, obj.Elasticity, Unit.N_Over_mm2);
            this.serializer.SerializeAttr("STEEL_Poisson", AttrValueType.eDOUBLE, obj.Poisson, Unit.noUnit);
            this.serializer.SerializeAttr("STEEL_Thermal", AttrValueType.eDOUBLE, obj.Thermal, Unit.one_Over_Celsius);
            this.serializer.SerializeAttr("STEEL_ThermalFi", AttrValueType.eDOUBLE, obj.ThermalFire, Unit.one_Over_Celsius);
            this.serializer.SerializeAttr("STEEL_Gravity", AttrValueType.eDOUBLE, obj.Density, Unit.kg_Over_m3);
            this.serializer.SerializeAttr("STEEL_Fy1", AttrValueType.eDOUBLE, obj.Fy1, Unit.N_Over_mm2);
            this.serializer.SerializeAttr("STEEL_Fy2", AttrValueType.eDOUBLE, obj.Fy2, Unit.N_Over_mm2);
            this.serializer.SerializeAttr("STEEL_Fu1", AttrValueType.eDOUBLE, obj.Fu1, Unit.N_Over_mm2);
            this.serializer.SerializeAttr("STEEL_Fu2", AttrValueType.eDOUBLE, obj.Fu2, Unit.N_Over_mm2);
            this.serializer.SerializeAttr("STEEL_ThicknessY", AttrValueType.eDOUBLE, obj.ThicknessY, Unit.mm);
            this.serializer.SerializeAttr("STEEL_ThicknessU", AttrValueType.eDOUBLE, obj.ThicknessU, Unit.mm);
            this.serializer.SerializeAttr("STEEL_Sigma", AttrValueType.eDOUBLE, obj.Sigma, Unit.noUnit);
            this.serializer.SerializeAttr("STEEL_Tau", AttrValueType.eDOUBLE, obj.Tau, Unit.noUnit);
            this.serializer.SerializeAttr("STEEL_Ry", AttrValueType.eDOUBLE, obj.Ry, Unit.noUnit);
            this.serializer.SerializeAttr("STEEL_ExportName", AttrValueType.eSTRING, obj.ExportName);
        }

        /// <summary>
        /// Uses the same layout and units as Steel, under its own attribute prefix, with a single
        /// yield and ultimate strength and a coating thickness in mm.
        /// </summary>
        public void Serialize(CoatedSteel obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;
            this.SerializeBase(obj, (int)ObjectType.COATED_STEEL);
            this.serializer.SerializeAttr("COATED_STEEL_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("COATED_STEEL_Elasticity", AttrValueType.eDOUBLE, obj.Elasticity, Unit.N_Over_mm2);
            this.serializer.SerializeAttr("COATED_STEEL_Poisson", AttrValueType.eDOUBLE, obj.Poisson, Unit.noUnit);
            this.serializer.SerializeAttr("COATED_STEEL_Thermal", AttrValueType.eDOUBLE, obj.Thermal, Unit.one_Over_Celsius);
            this.serializer.SerializeAttr("COATED_STEEL_ThermalFi", AttrValueType.eDOUBLE, obj.ThermalFire, Unit.one_Over_Celsius);
            this.serializer.SerializeAttr("COATED_STEEL_Gravity", AttrValueType.eDOUBLE, obj.Density, Unit.kg_Over_m3);
            this.serializer.SerializeAttr("COATED_STEEL_Fyb", AttrValueType.eDOUBLE, obj.Fyb, Unit.N_Over_mm2);
            this.serializer.SerializeAttr("COATED_STEEL_Fu", AttrValueType.eDOUBLE, obj.Fu, Unit.N_Over_mm2);
            this.serializer.SerializeAttr("COATED_STEEL_CoatingThickness", AttrValueType.eDOUBLE, obj.CoatingThickness, Unit.mm);
            this.serializer.SerializeAttr("COATED_STEEL_ExportName", AttrValueType.eSTRING, obj.ExportName);
        }

        /// <summary>
        /// The material is serialized first. Its reference is then written under two attribute
        /// names, SECTION_MaterialID_For_Create and SECTION_MaterialID_For_Property, which both
        /// hold the same object. Objects owned by the section follow its record through
        /// SerializeBackRefs.
        /// </summary>
        public void Serialize(Section obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Material != null)
                obj.Material.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.SECTION);
            this.serializer.SerializeAttr("SECTION_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("SECTION_GroupName", AttrValueType.eSTRING, obj.GroupName);
            this.serializer.SerializeAttr("SECTION_Type", AttrValueType.eINT, obj.SectionType);
            this.serializer.SerializeAttr("SECTION_SubType", AttrValueType.eSTRING, obj.SubType);
            this.serializer.SerializeAttr("SECTION_Desc", AttrValueType.eSTRING, obj.Desc);
            this.serializer.SerializeAttr("SECTION_Comment", AttrValueType.eSTRING, obj.Comment);
            this.serializer.SerializeAttr("SECTION_Origin", AttrValueType.eSTRING, obj.Origin);
            this.serializer.SerializeAttr("SECTION_Parameters", AttrValueType.eSTRING, obj.Parameters);
            this.serializer.SerializeAttr("SECTION_ExportName", AttrValueType.eSTRING, obj.ExportName);
            this.serializer.SerializeAttr("SECTION_MaterialID_For_Create", AttrValueType.eGUID, obj.Material);
            this.serializer.SerializeAttr("SECTION_MaterialID_For_Property", AttrValueType.eGUID, obj.Material);

            SerializeBackRefs(obj);
        }

        /// <summary>
        /// Data is written as a float array and the macro code is cast to int. Section and
        /// Stiffeners are written only as references; apart from obj.Refs, which SerializeBase
        /// walks, this method does not serialize them.
        /// </summary>
        public void Serialize(SectionMacro obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.SECTIONMACRO);
            this.serializer.SerializeAttr("SECTIONMACRO_Data", AttrValueType.eFLOATARR, obj.Data, Unit.noUnit);
            this.serializer.SerializeAttr("SECTIONMACRO_Macro", AttrValueType.eINT, (int)obj.SectionMacroCode, Unit.noUnit);
            this.serializer.SerializeAttr("SECTIONMACRO_SectionID", AttrValueType.eGUID, obj.Section);
            this.serializer.SerializeAttr("SECTIONMACRO_StiffenerIDs", AttrValueType.eGUIDARR, obj.Stiffeners);
        }

        /// <summary>
        /// Material, polygon and section are serialized before the item. Serializing the section
        /// can in turn serialize the section's owned objects through SerializeBackRefs. If this
        /// item is one of them, its guid check returns at once, because this item was buffered on
        /// entry.
        /// </summary>
        public void Serialize(SectionItem obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Material != null)
                obj.Material.Serialize(this);
            if (obj.Polygon != null)
                obj.Polygon.Serialize(this);
            if (obj.Section != null)
                obj.Section.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.SECTIONITEM);
            this.serializer.SerializeAttr("SECTIONITEM_MaterialID", AttrValueType.eGUID, obj.Material);
            this.serializer.SerializeAttr("SECTIONITEM_PolygonID", AttrValueType.eGUID, obj.Polygon);
            this.serializer.SerializeAttr("SECTIONITEM_SectionID", AttrValueType.eGUID, obj.Section);
        }

        /// <summary>
        /// The section and the four plate-segment lists are serialized first. Each plate goes
        /// through this.Serialize with its static type, which chooses the overload when the code is
        /// built. The same lists are then written as GUID arrays, so a segment that appears in two
        /// lists is written once and referenced from both.
        /// </summary>
        public void Serialize(SectionDesignParam_Steel obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Section != null)
                obj.Section.Serialize(this);
            foreach (var plate in obj.ShearY_PlateSegments)
                this.Serialize(plate);
            foreach (var plate in obj.ShearZ_PlateSegments)
                this.Serialize(plate);
            foreach (var plate in obj.TopFlangePlates)
                this.Serialize(plate);
            foreach (var plate in obj.BottomFlangePlates)
                this.Serialize(plate);

            this.SerializeBase(obj, (int)ObjectType.SECTIONDESIGNPARAM_STEEL);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_SectionID", AttrValueType.eGUID, obj.Section);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_DesignCode_Strength", AttrValueType.eINT, obj.DesignCode_Strength);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_DesignCode_GlobalBuckling", AttrValueType.eINT, obj.DesignCode_GlobalBuckling);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_DesignCode_LocalBuckling", AttrValueType.eINT, obj.DesignCode_LocalBuckling);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_BucklingCurveX", AttrValueType.eINT, obj.BucklingCurveX);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_BucklingCurveY", AttrValueType.eINT, obj.BucklingCurveY);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_BucklingCurveZ", AttrValueType.eINT, obj.BucklingCurveZ);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_BucklingCurveLTB", AttrValueType.eINT, obj.BucklingCurveLTB);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_BucklingCurveLTB_Purlin", AttrValueType.eINT, obj.BucklingCurveLTB_Purlin);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_LTB_CalcMode", AttrValueType.eINT, obj.LTB_CalcMode);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_SectionType", AttrValueType.eINT, obj.SectionType);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_SectionShape", AttrValueType.eINT, obj.SectionShape);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_ShapingMethod", AttrValueType.eINT, obj.ShapingMethod);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_ShearBucklingY_PlateSegmentIDs", AttrValueType.eGUIDARR, obj.ShearY_PlateSegments);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_ShearBucklingZ_PlateSegmentIDs", AttrValueType.eGUIDARR, obj.ShearZ_PlateSegments);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_TopFlangePlateIDs", AttrValueType.eGUIDARR, obj.TopFlangePlates);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_BottomFlangePlateIDs", AttrValueType.eGUIDARR, obj.BottomFlangePlates);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_Hd", AttrValueType.eFLOAT, obj.Hd, Unit.noUnit);
            // Two attribute names here use the shorter SECTIONDESIGNPARAM_ prefix without STEEL_.
            // Readers must match the names exactly as they are written in this method.
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_ThicknessTolerance_Value", AttrValueType.eFLOAT, obj.ThicknessToleranceValue, Unit.noUnit);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_ThicknessTolerance_Enum", AttrValueType.eINT, obj.ThicknessToleranceType);
            this.serializer.SerializeAttr("SECTIONDESIGNPARAM_STEEL_NumberOf90DegFoldings", AttrValueType.eFLOAT, obj.NumberOf90DegreeFoldings, Unit.noUnit);
        }

        /// <summary>
        /// The section is serialized first, then every polygon, material and plate segment.
        /// Materials call their own Serialize method, while polygons and plate segments go straight
        /// to this class's overloads. Owned objects follow the record through SerializeBackRefs.
        /// </summary>
        public void Serialize(SecDraft_Section obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Section != null)
                obj.Section.Serialize(this);

            foreach (var polygon in obj.Polygons)
                this.Serialize(polygon);
            foreach (var material in obj.Materials)
                material.Serialize(this);
            foreach (var plateSegment in obj.PlateSegments)
                this.Serialize(plateSegment);

            this.SerializeBase(obj, (int)ObjectType.SECDRAFT_SECTION);
            this.serializer.SerializeAttr("SECDRAFT_SECTION_SectionID", AttrValueType.eGUID, obj.Section);
            this.serializer.SerializeAttr("SECDRAFT_SECTION_Type", AttrValueType.eINT, obj.Type);
            this.serializer.SerializeAttr("SECDRAFT_SECTION_PolygonIDs", AttrValueType.eGUIDARR, obj.Polygons);
            this.serializer.SerializeAttr("SECDRAFT_SECTION_MaterialIDs", AttrValueType.eGUIDARR, obj.Materials);
            this.serializer.SerializeAttr("SECDRAFT_SECTION_PlateSegmentIDs", AttrValueType.eGUIDARR, obj.PlateSegments);
            this.serializer.SerializeAttr("SECDRAFT_SECTION_DrawingOrigo_X", AttrValueType.eDOUBLE, obj.DrawingOrigo_X, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_SECTION_DrawingOrigo_Y", AttrValueType.eDOUBLE, obj.DrawingOrigo_Y, Unit.noUnit);

            SerializeBackRefs(obj);
        }

        /// <summary>
        /// The edge is serialized first. BucklingTypes is written with eENUMARR, the same value
        /// type the reflection path uses for enum collections. Owned objects follow the record.
        /// </summary>
        public void Serialize(SecDraft_PlateSegment obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Edge != null)
                obj.Edge.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.SECDRAFT_PLATE_SEGMENT);
            this.serializer.SerializeAttr("SECDRAFT_PLATESEGMENT_EdgeID", AttrValueType.eGUID, obj.Edge);
            this.serializer.SerializeAttr("SECDRAFT_PLATESEGMENT_Thickness", AttrValueType.eFLOAT, obj.Thickness, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_PLATESEGMENT_Eccentricity", AttrValueType.eINT, obj.Eccentricty);
            this.serializer.SerializeAttr("SECDRAFT_PLATESEGMENT_BucklingTypes", AttrValueType.eENUMARR, obj.BucklingTypes);

            SerializeBackRefs(obj);
        }

        /// <summary>
        /// No dependency is serialized by this method. PlateSegment is written only as a reference,
        /// and the float dimensions and the enum values come straight from the object.
        /// </summary>
        public void Serialize(SecDraft_IntermediateStiffener obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.SECDRAFT_INTERMEDIATE_STIFFENER);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_PlateSegmentID", AttrValueType.eGUID, obj.PlateSegment);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_DistanceFromEnd", AttrValueType.eINT, obj.DistanceFrom);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_Distance", AttrValueType.eFLOAT, obj.Distance, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_PlateSide", AttrValueType.eINT, obj.PlateSide);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_Type", AttrValueType.eINT, obj.Type);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_Diameter", AttrValueType.eFLOAT, obj.Diameter, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_Length1", AttrValueType.eFLOAT, obj.Length1, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_Height", AttrValueType.eFLOAT, obj.Height, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_Alpha", AttrValueType.eFLOAT, obj.Alpha, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_Radius", AttrValueType.eFLOAT, obj.Radius, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_INTERMEDIATE_STIFFENER_BucklingType", AttrValueType.eINT, obj.BucklingType);
        }

        /// <summary>
        /// Length, Radius and AngleDeg are float arrays written with Unit.noUnit. The angle's
        /// attribute name is SECDRAFT_EDGE_STIFFENER_Angle, without the Deg suffix of the property.
        /// Node and PlateSegment are references only.
        /// </summary>
        public void Serialize(SecDraft_EdgeStiffener obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.SECDRAFT_EDGE_STIFFENER);
            this.serializer.SerializeAttr("SECDRAFT_EDGE_STIFFENER_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("SECDRAFT_EDGE_STIFFENER_PlateSegmentID", AttrValueType.eGUID, obj.PlateSegment);
            this.serializer.SerializeAttr("SECDRAFT_EDGE_STIFFENER_BucklingType", AttrValueType.eINT, obj.BucklingType);
            this.serializer.SerializeAttr("SECDRAFT_EDGE_STIFFENER_NodeID", AttrValueType.eGUID, obj.Node);
            this.serializer.SerializeAttr("SECDRAFT_EDGE_STIFFENER_Length", AttrValueType.eFLOATARR, obj.Length, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_EDGE_STIFFENER_Radius", AttrValueType.eFLOATARR, obj.Radius, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_EDGE_STIFFENER_Angle", AttrValueType.eFLOATARR, obj.AngleDeg, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_EDGE_STIFFENER_Type", AttrValueType.eINT, obj.Type);
        }

        /// <summary>
        /// TredMethod is stored under the AutoCalculate attribute name. SecDraft, both
        /// plate-segment lists, the supported plate and the web plate are written as references,
        /// and this method does not serialize them.
        /// </summary>
        public void Serialize(SecDraft_DesignStiffener obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.SECDRAFT_DESIGN_STIFFENER);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_SecDraftID", AttrValueType.eGUID, obj.SecDraft);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_Type", AttrValueType.eINT, obj.Type);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_PlateSegmentIDs1", AttrValueType.eGUIDARR, obj.PlateSegments1);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_PlateSegmentIDs2", AttrValueType.eGUIDARR, obj.PlateSegments2);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_SupportedPlateID", AttrValueType.eGUID, obj.SupportedPlate);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_WebPlateSegmentID", AttrValueType.eGUID, obj.WebPlate);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_Hw", AttrValueType.eFLOAT, obj.Hw, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_AutoCalculate", AttrValueType.eINT, obj.TredMethod);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_SigmaCr_N", AttrValueType.eDOUBLE, obj.SigmaCr_N, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_SigmaCr_M", AttrValueType.eDOUBLE, obj.SigmaCr_M, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_K_N", AttrValueType.eDOUBLE, obj.K_N, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_DESIGN_STIFFENER_K_M", AttrValueType.eDOUBLE, obj.K_M, Unit.noUnit);
        }

        /// <summary>
        /// Web is a single reference and Flanges a GUID array; this method serializes neither of
        /// them.
        /// </summary>
        public void Serialize(RolledConnection obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.SECDRAFT_ROLLED_CONNECTION);
            this.serializer.SerializeAttr("SECDRAFT_ROLLED_CONNECTION_Radius", AttrValueType.eDOUBLE, obj.Radius, Unit.noUnit);
            this.serializer.SerializeAttr("SECDRAFT_ROLLED_CONNECTION_WebPlateSegmentID", AttrValueType.eGUID, obj.Web);
            this.serializer.SerializeAttr("SECDRAFT_ROLLED_CONNECTION_FlangePlateSegmentIDs", AttrValueType.eGUIDARR, obj.Flanges);
        }

        /// <summary>
        /// Seven values and seven type flags are paired by index: 0 to 2 for X, Y and Z, 3 to 5 for
        /// XX, YY and ZZ, and 6 for W. Example: the Z component goes to RELEASE_Value_2 and its
        /// type to RELEASE_Type_2.
        /// </summary>
        public void Serialize(Release obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.RELEASE);
            this.serializer.SerializeAttr("RELEASE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("RELEASE_Value_0", AttrValueType.eFLOAT, obj.X, Unit.noUnit);
            this.serializer.SerializeAttr("RELEASE_Value_1", AttrValueType.eFLOAT, obj.Y, Unit.noUnit);
            this.serializer.SerializeAttr("RELEASE_Value_2", AttrValueType.eFLOAT, obj.Z, Unit.noUnit);
            this.serializer.SerializeAttr("RELEASE_Value_3", AttrValueType.eFLOAT, obj.XX, Unit.noUnit);
            this.serializer.SerializeAttr("RELEASE_Value_4", AttrValueType.eFLOAT, obj.YY, Unit.noUnit);
            this.serializer.SerializeAttr("RELEASE_Value_5", AttrValueType.eFLOAT, obj.ZZ, Unit.noUnit);
            this.serializer.SerializeAttr("RELEASE_Value_6", AttrValueType.eFLOAT, obj.W, Unit.noUnit);
            this.serializer.SerializeAttr("RELEASE_Type_0", AttrValueType.eINT, obj.X_type);
            this.serializer.SerializeAttr("RELEASE_Type_1", AttrValueType.eINT, obj.Y_type);
            this.serializer.SerializeAttr("RELEASE_Type_2", AttrValueType.eINT, obj.Z_type);
            this.serializer.SerializeAttr("RELEASE_Type_3", AttrValueType.eINT, obj.XX_type);
            this.serializer.SerializeAttr("RELEASE_Type_4", AttrValueType.eINT, obj.YY_type);
            this.serializer.SerializeAttr("RELEASE_Type_5", AttrValueType.eINT, obj.ZZ_type);
            this.serializer.SerializeAttr("RELEASE_Type_6", AttrValueType.eINT, obj.W_type);
        }

        /// <summary>
        /// Uses the same index pairing as Release, but the type flags are named SUPPORT_DOF_0 to
        /// SUPPORT_DOF_6. SupportType is written first as an int with Unit.noUnit.
        /// </summary>
        public void Serialize(Support obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.SUPPORT);
            this.serializer.SerializeAttr("SUPPORT_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("SUPPORT_Type", AttrValueType.eINT, (int)obj.SupportType, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_Value_0", AttrValueType.eFLOAT, obj.X, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_Value_1", AttrValueType.eFLOAT, obj.Y, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_Value_2", AttrValueType.eFLOAT, obj.Z, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_Value_3", AttrValueType.eFLOAT, obj.XX, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_Value_4", AttrValueType.eFLOAT, obj.YY, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_Value_5", AttrValueType.eFLOAT, obj.ZZ, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_Value_6", AttrValueType.eFLOAT, obj.W, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_DOF_0", AttrValueType.eINT, obj.X_type);
            this.serializer.SerializeAttr("SUPPORT_DOF_1", AttrValueType.eINT, obj.Y_type);
            this.serializer.SerializeAttr("SUPPORT_DOF_2", AttrValueType.eINT, obj.Z_type);
            this.serializer.SerializeAttr("SUPPORT_DOF_3", AttrValueType.eINT, obj.XX_type);
            this.serializer.SerializeAttr("SUPPORT_DOF_4", AttrValueType.eINT, obj.YY_type);
            this.serializer.SerializeAttr("SUPPORT_DOF_5", AttrValueType.eINT, obj.ZZ_type);
            this.serializer.SerializeAttr("SUPPORT_DOF_6", AttrValueType.eINT, obj.W_type);
        }

        /// <summary>
        /// Edge, point, support, coordinate system and the supported structural object are each
        /// serialized before the support point, but only when set. Serializing StructuralObject can
        /// lead back to this point through that object's owned back references; the guid check then
        /// returns at once.
        /// </summary>
        public void Serialize(SupportPoint obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Edge != null)
                obj.Edge.Serialize(this);
            if (obj.CSPoint != null)
                obj.CSPoint.Serialize(this);
            if (obj.Support != null)
                obj.Support.Serialize(this);
            if (obj.LocalCoordinateSystem != null)
                obj.LocalCoordinateSystem.Serialize(this);
            if (obj.StructuralObject != null)
                obj.StructuralObject.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.SUPPORT_POINT);
            this.serializer.SerializeAttr("SUPPORT_POINT_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("SUPPORT_POINT_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("SUPPORT_POINT_SupportID", AttrValueType.eGUID, obj.Support);
            this.serializer.SerializeAttr("SUPPORT_POINT_PointID", AttrValueType.eGUID, obj.CSPoint);
            this.serializer.SerializeAttr("SUPPORT_POINT_EdgeID", AttrValueType.eGUID, obj.Edge);
            this.serializer.SerializeAttr("SUPPORT_POINT_StructuralID", AttrValueType.eGUID, obj.StructuralObject);
            this.serializer.SerializeAttr("SUPPORT_POINT_EccType", AttrValueType.eINT, obj.EccType);
            this.serializer.SerializeAttr("SUPPORT_POINT_EccY", AttrValueType.eFLOAT, obj.EccY, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_POINT_EccZ", AttrValueType.eFLOAT, obj.EccZ, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_POINT_DirType", AttrValueType.eINT, (int)obj.DirectionType, Unit.noUnit);
        }

        /// <summary>
        /// Uses the same dependency order and attribute pattern as SupportPoint, but without a
        /// point reference.
        /// </summary>
        public void Serialize(SupportEdge obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Edge != null)
                obj.Edge.Serialize(this);
            if (obj.Support != null)
                obj.Support.Serialize(this);
            if (obj.LocalCoordinateSystem != null)
                obj.LocalCoordinateSystem.Serialize(this);
            if (obj.StructuralObject != null)
                obj.StructuralObject.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.SUPPORT_EDGE);
            this.serializer.SerializeAttr("SUPPORT_EDGE_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("SUPPORT_EDGE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("SUPPORT_EDGE_SupportID", AttrValueType.eGUID, obj.Support);
            this.serializer.SerializeAttr("SUPPORT_EDGE_EdgeID", AttrValueType.eGUID, obj.Edge);
            this.serializer.SerializeAttr("SUPPORT_EDGE_StructuralID", AttrValueType.eGUID, obj.StructuralObject);
            this.serializer.SerializeAttr("SUPPORT_EDGE_EccType", AttrValueType.eINT, obj.EccType);
            this.serializer.SerializeAttr("SUPPORT_EDGE_EccY", AttrValueType.eFLOAT, obj.EccY, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_EDGE_EccZ", AttrValueType.eFLOAT, obj.EccZ, Unit.noUnit);
            this.serializer.SerializeAttr("SUPPORT_EDGE_DirType", AttrValueType.eINT, (int)obj.DirectionType, Unit.noUnit);
        }

        /// <summary>
        /// The plate is serialized first, then the coordinate system, polygon and support. The
        /// plate and polygon are referenced by guid afterwards.
        /// </summary>
        public void Serialize(SupportPlate obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            if (obj.Plate != null)
                obj.Plate.Serialize(this);
            if (obj.LocalCoordinateSystem != null)
                obj.LocalCoordinateSystem.Serialize(this);
            if (obj.Polygon != null)
                obj.Polygon.Serialize(this);
            if (obj.Support != null)
                obj.Support.Serialize(this);

            this.SerializeBase(obj, (int)ObjectType.SUPPORT_PLATE);
            this.serializer.SerializeAttr("SUPPORT_PLATE_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("SUPPORT_PLATE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("SUPPORT_PLATE_SupportID", AttrValueType.eGUID, obj.Support);
            this.serializer.SerializeAttr("SUPPORT_PLATE_PlateID", AttrValueType.eGUID, obj.Plate);
            this.serializer.SerializeAttr("SUPPORT_PLATE_PolygonID", AttrValueType.eGUID, obj.Polygon);
            this.serializer.SerializeAttr("SUPPORT_PLATE_DirType", AttrValueType.eINT, (int)obj.DirectionType, Unit.noUnit);
        }

        /// <summary>
        /// Layered record. Release, both linked objects, their reference edges and LocalCoordSys
        /// are written as references, and this method does not serialize them. InterfacePosition is
        /// cast to double so that it matches the eDOUBLE overload.
        /// </summary>
        public void Serialize(Link obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeLayeredBase(obj, ObjectType.LINK);
            this.serializer.SerializeAttr("LINK_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("LINK_LinkType", AttrValueType.eINT, obj.LinkType);
            this.serializer.SerializeAttr("LINK_Rotation", AttrValueType.eDOUBLE, obj.RotationDeg, Unit.deg);
            this.serializer.SerializeAttr("LINK_InterfacePos", AttrValueType.eDOUBLE, (double)obj.InterfacePosition, Unit.noUnit);
            this.serializer.SerializeAttr("LINK_ReleaseID", AttrValueType.eGUID, obj.Release);
            this.serializer.SerializeAttr("LINK_LinkA", AttrValueType.eGUID, obj.LinkA);
            this.serializer.SerializeAttr("LINK_LinkB", AttrValueType.eGUID, obj.LinkB);
            this.serializer.SerializeAttr("LINK_LinkARefEdge", AttrValueType.eGUID, obj.LinkARefEdge);
            this.serializer.SerializeAttr("LINK_LinkBRefEdge", AttrValueType.eGUID, obj.LinkBRefEdge);
            this.serializer.SerializeAttr("LINK_MatrixID", AttrValueType.eGUID, obj.LocalCoordSys);
        }

        /// <summary>
        /// Four factors are floats with Unit.noUnit, and the flags and enum settings are eINT.
        /// EQ_Effect is the only reference.
        /// </summary>
        public void Serialize(LoadGroupData obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.LOADGROUP);
            this.serializer.SerializeAttr("LOADGROUP_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("LOADGROUP_LoadGroupType", AttrValueType.eINT, obj.LoadGroupType);
            this.serializer.SerializeAttr("LOADGROUP_Factor_0", AttrValueType.eFLOAT, obj.Factor0, Unit.noUnit);
            this.serializer.SerializeAttr("LOADGROUP_Factor_1", AttrValueType.eFLOAT, obj.Factor1, Unit.noUnit);
            this.serializer.SerializeAttr("LOADGROUP_Factor_2", AttrValueType.eFLOAT, obj.Factor2, Unit.noUnit);
            this.serializer.SerializeAttr("LOADGROUP_Factor_3", AttrValueType.eFLOAT, obj.Factor3, Unit.noUnit);
            this.serializer.SerializeAttr("LOADGROUP_CombinableAccidental", AttrValueType.eINT, obj.CombinableAccidental);
            this.serializer.SerializeAttr("LOADGROUP_CombinableCases", AttrValueType.eINT, obj.CombinableCases);
            this.serializer.SerializeAttr("LOADGROUP_LiveLoadLimit", AttrValueType.eINT, obj.LiveLoadLimit);
            this.serializer.SerializeAttr("LOADGROUP_FloodZone", AttrValueType.eINT, obj.FloodZone);
            this.serializer.SerializeAttr("LOADGROUP_EQ_Type", AttrValueType.eINT, obj.EQ_Type);
            this.serializer.SerializeAttr("LOADGROUP_EQ_EffectID", AttrValueType.eGUID, obj.EQ_Effect);
            this.serializer.SerializeAttr("LOADGROUP_Fire_Expansion", AttrValueType.eINT, obj.Fire_Expansion);
            this.serializer.SerializeAttr("LOADGROUP_Fire_CombinationFacQ1", AttrValueType.eINT, obj.FireCombinationFacQ1);
        }

        /// <summary>
        /// The style reference uses the shared StyleID name, as Layer and MassCase do.
        /// ResultSettings is stored as LOADCASE_AnalysisResultsID.
        /// </summary>
        public void Serialize(LoadCase obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.LOADCASE);
            this.serializer.SerializeAttr("StyleID", AttrValueType.eGUID, obj.Style);
            this.serializer.SerializeAttr("LOADCASE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("LOADCASE_LoadGroupID", AttrValueType.eGUID, obj.LoadGroup);
            this.serializer.SerializeAttr("LOADCASE_ConvertToMass", AttrValueType.eINT, obj.ConvertToMass);
            this.serializer.SerializeAttr("LOADCASE_CanBeFavourable", AttrValueType.eINT, obj.CanBeFavourable);
            this.serializer.SerializeAttr("LOADCASE_NotMainInTransientCmb", AttrValueType.eINT, obj.NotMainInTransientComb);
            this.serializer.SerializeAttr("LOADCASE_NotMainInAccidentalCmb", AttrValueType.eINT, obj.NotMainInAccidentalComb);
            this.serializer.SerializeAttr("LOADCASE_Direction", AttrValueType.eINT, obj.Direction);
            this.serializer.SerializeAttr("LOADCASE_Calculate", AttrValueType.eINT, obj.Calculate);
            this.serializer.SerializeAttr("LOADCASE_AnalysisResultsID", AttrValueType.eGUID, obj.ResultSettings);
        }

        /// <summary>
        /// Forces are tagged Unit.kN, moments Unit.kNm and eccentricities Unit.mm. The load case,
        /// point, edge and loaded object are written only as references.
        /// </summary>
        public void Serialize(NodeLoad obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;
            this.SerializeBase(obj, (int)ObjectType.NODEFORCE);
            this.serializer.SerializeAttr("NODEFORCE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("NODEFORCE_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("NODEFORCE_ForceOnID", AttrValueType.eGUID, obj.StructuralObject);
            this.serializer.SerializeAttr("NODEFORCE_LoadCaseID", AttrValueType.eGUID, obj.LoadCase);
            this.serializer.SerializeAttr("NODEFORCE_PointID", AttrValueType.eGUID, obj.Point);
            this.serializer.SerializeAttr("NODEFORCE_EdgeID", AttrValueType.eGUID, obj.Edge);
            this.serializer.SerializeAttr("NODEFORCE_DirType", AttrValueType.eINT, obj.DirectionType);
            this.serializer.SerializeAttr("NODEFORCE_X", AttrValueType.eDOUBLE, obj.X, Unit.kN);
            this.serializer.SerializeAttr("NODEFORCE_Y", AttrValueType.eDOUBLE, obj.Y, Unit.kN);
            this.serializer.SerializeAttr("NODEFORCE_Z", AttrValueType.eDOUBLE, obj.Z, Unit.kN);
            this.serializer.SerializeAttr("NODEFORCE_Mx", AttrValueType.eDOUBLE, obj.Mx, Unit.kNm);
            this.serializer.SerializeAttr("NODEFORCE_My", AttrValueType.eDOUBLE, obj.My, Unit.kNm);
            this.serializer.SerializeAttr("NODEFORCE_Mz", AttrValueType.eDOUBLE, obj.Mz, Unit.kNm);
            this.serializer.SerializeAttr("NODEFORCE_MulFac", AttrValueType.eDOUBLE, obj.Multiplier, Unit.noUnit);
            this.serializer.SerializeAttr("NODEFORCE_EccType", AttrValueType.eINT, obj.EccType);
            this.serializer.SerializeAttr("NODEFORCE_EccY", AttrValueType.eDOUBLE, obj.EccY, Unit.mm);
            this.serializer.SerializeAttr("NODEFORCE_EccZ", AttrValueType.eDOUBLE, obj.EccZ, Unit.mm);
        }

        /// <summary>
        /// Writes two load vectors, one per end, each component tagged kN_over_m. End1 and Pos1 and
        /// then End2 and Pos2 are written as int and double pairs.
        /// </summary>
        public void Serialize(LineLoad obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.MEMBERFORCE);
            this.serializer.SerializeAttr("MEMBERFORCE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("MEMBERFORCE_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("MEMBERFORCE_ForceOnID", AttrValueType.eGUID, obj.StructuralObject);
            this.serializer.SerializeAttr("MEMBERFORCE_LoadCaseID", AttrValueType.eGUID, obj.LoadCase);
            this.serializer.SerializeAttr("MEMBERFORCE_EdgeID", AttrValueType.eGUID, obj.Edge);
            this.serializer.SerializeAttr("MEMBERFORCE_DirType", AttrValueType.eINT, obj.DirectionType);
            this.serializer.SerializeAttr("MEMBERFORCE_X1", AttrValueType.eDOUBLE, obj.X1, Unit.kN_over_m);
            this.serializer.SerializeAttr("MEMBERFORCE_Y1", AttrValueType.eDOUBLE, obj.Y1, Unit.kN_over_m);
            this.serializer.SerializeAttr("MEMBERFORCE_Z1", AttrValueType.eDOUBLE, obj.Z1, Unit.kN_over_m);
            this.serializer.SerializeAttr("MEMBERFORCE_X2", AttrValueType.eDOUBLE, obj.X2, Unit.kN_over_m);
            this.serializer.SerializeAttr("MEMBERFORCE_Y2", AttrValueType.eDOUBLE, obj.Y2, Unit.kN_over_m);
            this.serializer.SerializeAttr("MEMBERFORCE_Z2", AttrValueType.eDOUBLE, obj.Z2, Unit.kN_over_m);
            this.serializer.SerializeAttr("MEMBERFORCE_MulFac", AttrValueType.eDOUBLE, obj.Multiplier, Unit.noUnit);
            this.serializer.SerializeAttr("MEMBERFORCE_End1", AttrValueType.eINT, obj.End1);
            this.serializer.SerializeAttr("MEMBERFORCE_Pos1", AttrValueType.eDOUBLE, obj.Pos1, Unit.noUnit);
            this.serializer.SerializeAttr("MEMBERFORCE_End2", AttrValueType.eINT, obj.End2);
            this.serializer.SerializeAttr("MEMBERFORCE_Pos2", AttrValueType.eDOUBLE, obj.Pos2, Unit.noUnit);
            this.serializer.SerializeAttr("MEMBERFORCE_EccType", AttrValueType.eINT, obj.EccType);
            this.serializer.SerializeAttr("MEMBERFORCE_EccY", AttrValueType.eDOUBLE, obj.EccY, Unit.mm);
            this.serializer.SerializeAttr("MEMBERFORCE_EccZ", AttrValueType.eDOUBLE, obj.EccZ, Unit.mm);
        }

        public void Serialize(LoadTransferSurface obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.LOADTRANSFERSURFACE);
            this.serializer.SerializeAttr("LOADTRANSSURF_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("LOADTRANSSURF_PolygonID", AttrValueType.eGUID, obj.Polygon);
            this.serializer.SerializeAttr("LOADTRANSSURF_BeamDefType", AttrValueType.eINT, (int)obj.BeamDefType, Unit.noUnit);
            this.serializer.SerializeAttr("LOADTRANSSURF_BeamIDs", AttrValueType.eGUIDARR, obj.Beams);
            this.serializer.SerializeAttr("LOADTRANSSURF_DistribMethod", AttrValueType.eINT, obj.DistributionMethod);
            this.serializer.SerializeAttr("LOADTRANSSURF_DisMethodParam", AttrValueType.eINT, obj.DistMethodFlags);
            this.serializer.SerializeAttr("LOADTRANSSURF_LoadEccZ", AttrValueType.eDOUBLE, obj.LoadEccZ, Unit.noUnit);
        }

        /// <summary>
        /// Both load kinds share one PLATEFORCE record, with PLATEFORCE_Type telling them apart.
        /// The fields of the other kind are filled with defaults through ?. and ??. Example: a
        /// UniformSurfaceLoad with X=0, Y=0 and Z=-2 writes PLATEFORCE_X=0, PLATEFORCE_Y=0 and
        /// PLATEFORCE_Z=-2, LoadValue_1 to LoadValue_3 as 0, null point references, DistType
        /// Local_X and LoadDir X.
        /// </summary>
        public void Serialize(SurfaceLoad obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            // A SurfaceLoad that is neither uniform nor linear returns here after the guid check
            // has already recorded it, so no record is written for that object.
            var type = SurfaceLoad.DeserializationProxy.SurfaceLoadType.Uniform;
            if (obj is UniformSurfaceLoad)
                type = SurfaceLoad.DeserializationProxy.SurfaceLoadType.Uniform;
            else if (obj is LinearSurfaceLoad)
                type = SurfaceLoad.DeserializationProxy.SurfaceLoadType.Linear;
            else
                return;

            this.SerializeBase(obj, (int)ObjectType.PLATEFORCE);
            this.serializer.SerializeAttr("PLATEFORCE_Type", AttrValueType.eINT, type);
            this.serializer.SerializeAttr("PLATEFORCE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("PLATEFORCE_MatrixID", AttrValueType.eGUID, obj.LocalCoordinateSystem);
            this.serializer.SerializeAttr("PLATEFORCE_ForceOnID", AttrValueType.eGUID, obj.LoadBearingObject);
            this.serializer.SerializeAttr("PLATEFORCE_LoadCaseID", AttrValueType.eGUID, obj.LoadCase);
            this.serializer.SerializeAttr("PLATEFORCE_PolygonID", AttrValueType.eGUID, obj.Polygon);
            this.serializer.SerializeAttr("PLATEFORCE_DirType", AttrValueType.eINT, obj.DirectionType);
            this.serializer.SerializeAttr("PLATEFORCE_MulFac", AttrValueType.eDOUBLE, obj.Multiplier, Unit.noUnit);
            this.serializer.SerializeAttr("PLATEFORCE_X", AttrValueType.eDOUBLE, (obj as UniformSurfaceLoad)?.X ?? 0, Unit.kN_over_m2);
            this.serializer.SerializeAttr("PLATEFORCE_Y", AttrValueType.eDOUBLE, (obj as UniformSurfaceLoad)?.Y ?? 0, Unit.kN_over_m2);
            this.serializer.SerializeAttr("PLATEFORCE_Z", AttrValueType.eDOUBLE, (obj as UniformSurfaceLoad)?.Z ?? 0, Unit.kN_over_m2);
            this.serializer.SerializeAttr("PLATEFORCE_LoadValue_1", AttrValueType.eDOUBLE, (obj as LinearSurfaceLoad)?.Load1 ?? 0, Unit.kN_over_m2);
            this.serializer.SerializeAttr("PLATEFORCE_LoadValue_2", AttrValueType.eDOUBLE, (obj as LinearSurfaceLoad)?.Load2 ?? 0, Unit.kN_over_m2);
            this.serializer.SerializeAttr("PLATEFORCE_LoadValue_3", AttrValueType.eDOUBLE, (obj as LinearSurfaceLoad)?.Load3 ?? 0, Unit.kN_over_m2);
            this.serializer.SerializeAttr("PLATEFORCE_PointID_1", AttrValueType.eGUID, (obj as LinearSurfaceLoad)?.CSPoint1);
            this.serializer.SerializeAttr("PLATEFORCE_PointID_2", AttrValueType.eGUID, (obj as LinearSurfaceLoad)?.CSPoint2);
            this.serializer.SerializeAttr("PLATEFORCE_PointID_3", AttrValueType.eGUID, (obj as LinearSurfaceLoad)?.CSPoint3);
            // The casts to nullable enums let ?. yield null for a uniform load, and ?? then
            // supplies Local_X and X as the stored values.
            this.serializer.SerializeAttr("PLATEFORCE_DistType", AttrValueType.eINT, (eLinearityDirection?)(obj as LinearSurfaceLoad)?.Distribution ?? eLinearityDirection.Local_X);
            this.serializer.SerializeAttr("PLATEFORCE_LoadDir", AttrValueType.eINT, (eAxis?)(obj as LinearSurfaceLoad)?.LoadDirection ?? eAxis.X);
        }

        /// <summary>
        /// Layered record. Items is written as a GUID array, and this method does not serialize the
        /// items themselves.
        /// </summary>
        public void Serialize(RigidBody obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeLayeredBase(obj, ObjectType.STRUCTURAL_RIGIDBODY);

            this.serializer.SerializeAttr("STRUCTURAL_RIGIDBODY_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("STRUCTURAL_RIGIDBODY_Items", AttrValueType.eGUIDARR, obj.Items);
        }

        /// <summary>
        /// The attribute prefix is spelled Structural_DIAPHRAGM_ in mixed case, unlike the
        /// STRUCTURAL_DIAPHRAGM type id. Readers must match it exactly.
        /// </summary>
        public void Serialize(Diaphragm obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.STRUCTURAL_DIAPHRAGM);

            this.serializer.SerializeAttr("Structural_DIAPHRAGM_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("Structural_DIAPHRAGM_LTSID", AttrValueType.eGUID, obj.LoadTransferSurface);
        }

        /// <summary>
        /// The analysis switches are eINT flags. EigenValueNum, DynamicEigenValueNum and
        /// BucklingInx use the int overload with Unit.noUnit. Objects owned by the combination are
        /// serialized after this record through SerializeBackRefs.
        /// </summary>
        public void Serialize(LoadCombination obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.LOADCOMBINATION);
            this.serializer.SerializeAttr("LOADCOMBINATION_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("LOADCOMBINATION_Type", AttrValueType.eINT, obj.Type);
            this.serializer.SerializeAttr("LOADCOMBINATION_Generated", AttrValueType.eINT, obj.Generated);
            this.serializer.SerializeAttr("LOADCOMBINATION_Calculate", AttrValueType.eINT, obj.Calculate);
            this.serializer.SerializeAttr("LOADCOMBINATION_FirstOrder", AttrValueType.eINT, obj.FirstOrder);
            this.serializer.SerializeAttr("LOADCOMBINATION_SecondOrder", AttrValueType.eINT, obj.SecondOrder);
            this.serializer.SerializeAttr("LOADCOMBINATION_Stability", AttrValueType.eINT, obj.Stability);
            this.serializer.SerializeAttr("LOADCOMBINATION_EigenValue", AttrValueType.eINT, obj.EigenValue);
            this.serializer.SerializeAttr("LOADCOMBINATION_DynamicEigenValue", AttrValueType.eINT, obj.DynamicEigenValue);
            this.serializer.SerializeAttr("LOADCOMBINATION_BucklingSensitivity", AttrValueType.eINT, obj.BucklingSensitivity);
            this.serializer.SerializeAttr("LOADCOMBINATION_ImperfectionSensitivity", AttrValueType.eINT, obj.ImperfectionSensitivity);
            this.serializer.SerializeAttr("LOADCOMBINATION_EigenValueNum", AttrValueType.eINT, obj.EigenValueNum, Unit.noUnit);
            this.serializer.SerializeAttr("LOADCOMBINATION_DynamicEigenValueNum", AttrValueType.eINT, obj.DynamicEigenValueNum, Unit.noUnit);
            this.serializer.SerializeAttr("LOADCOMBINATION_ConStiffness", AttrValueType.eINT, obj.ConStiffness);
            this.serializer.SerializeAttr("LOADCOMBINATION_ConSjIniOrSjSd", AttrValueType.eINT, obj.ConSjIniOrSjSd);
            this.serializer.SerializeAttr("LOADCOMBINATION_BucklingInx", AttrValueType.eINT, obj.BucklingInx, Unit.noUnit);
            this.serializer.SerializeAttr("LOADCOMBINATION_GeneratedEQRes", AttrValueType.eINT, obj.GeneratedEQRes);
            this.serializer.SerializeAttr("LOADCOMBINATION_NotionalLoad", AttrValueType.eINT, obj.NotionalLoad);
            this.serializer.SerializeAttr("LOADCOMBINATION_NotionalLoadDir", AttrValueType.eINT, obj.NotionalLoadDir);
            this.serializer.SerializeAttr("LOADCOMBINATION_AnalysisResultsID", AttrValueType.eGUID, obj.ResultSettings);
            this.serializer.SerializeAttr("LOADCOMBINATION_OperationalLevel", AttrValueType.eINT, obj.OperationalLevel);
            this.serializer.SerializeAttr("LOADCOMBINATION_UseEffectiveSectionProperties", AttrValueType.eINT, obj.UseEffectiveSectionProperties);
            SerializeBackRefs(obj);
        }

        /// <summary>
        /// Links one load case to one combination with a double modifier; both are references only.
        /// </summary>
        public void Serialize(LoadCombItem obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.LOADCOMB_ITEM);
            this.serializer.SerializeAttr("LOADCOMBITEM_LoadCaseID", AttrValueType.eGUID, obj.LoadCase);
            this.serializer.SerializeAttr("LOADCOMBITEM_LoadCombID", AttrValueType.eGUID, obj.LoadCombination);
            this.serializer.SerializeAttr("LOADCOMBITEM_Modifier", AttrValueType.eDOUBLE, obj.Modifier, Unit.noUnit);
        }

        public void Serialize(StructuralGroup obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.STRUCTURAL_GROUP);
            this.serializer.SerializeAttr("STRUCTURAL_GROUP_Name", AttrValueType.eSTRING, obj.Name);
        }

        /// <summary>
        /// Three global direction flags, each written as eINT.
        /// </summary>
        public void Serialize(MassDirection obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.MASSDIRECTION);
            this.serializer.SerializeAttr("MASSDIRECTION_GlobalX", AttrValueType.eINT, obj.GlobalX);
            this.serializer.SerializeAttr("MASSDIRECTION_GlobalY", AttrValueType.eINT, obj.GlobalY);
            this.serializer.SerializeAttr("MASSDIRECTION_GlobalZ", AttrValueType.eINT, obj.GlobalZ);
        }

        public void Serialize(MassGroup obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.MASSGROUP);
            this.serializer.SerializeAttr("MASSGROUP_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("MASSGROUP_MassGroupType", AttrValueType.eINT, obj.MassGroupType);
        }

        /// <summary>
        /// MassGroup and both mass directions are references. The style uses the shared StyleID
        /// attribute name.
        /// </summary>
        public void Serialize(MassCase obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.MASSCASE);
            this.serializer.SerializeAttr("MASSCASE_MassGroupID", AttrValueType.eGUID, obj.MassGroup);
            this.serializer.SerializeAttr("MASSCASE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("MASSCASE_Seismic_MassDirectionID", AttrValueType.eGUID, obj.SeismicMassDirection);
            this.serializer.SerializeAttr("MASSCASE_Vibration_MassDirectionID", AttrValueType.eGUID, obj.VibrationMassDirection);
            this.serializer.SerializeAttr("StyleID", AttrValueType.eGUID, obj.Style);
        }

        public void Serialize(MassCombination obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.MASSCOMBINATION);
            this.serializer.SerializeAttr("MASSCOMBINATION_Name", AttrValueType.eSTRING, obj.Name);
        }

        /// <summary>
        /// Unlike LoadCombItem, the modifier is written as eFLOAT.
        /// </summary>
        public void Serialize(MassCombItem obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.MASSCOMB_ITEM);
            this.serializer.SerializeAttr("MASSCOMBITEM_MassCaseID", AttrValueType.eGUID, obj.MassCase);
            this.serializer.SerializeAttr("MASSCOMBITEM_MassCombID", AttrValueType.eGUID, obj.MassCombination);
            this.serializer.SerializeAttr("MASSCOMBITEM_Modifier", AttrValueType.eFLOAT, obj.Modifier, Unit.noUnit);
        }

        /// <summary>
        /// The lengths are tagged Unit.mm. Placement is stored under HAUNCHED_MEMBER_Type, while
        /// Type goes under HAUNCHED_MEMBER_SecType.
        /// </summary>
        public void Serialize(HaunchedMember obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.HAUNCHED_MEMBER);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_OnMemberID", AttrValueType.eGUID, obj.Beam);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_Hstart", AttrValueType.eFLOAT, obj.HeightStart, Unit.mm);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_Hend", AttrValueType.eFLOAT, obj.HeightEnd, Unit.mm);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_SecType", AttrValueType.eINT, obj.Type);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_SectionID", AttrValueType.eGUID, obj.Section);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_Tw", AttrValueType.eFLOAT, obj.Tw, Unit.mm);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_Tf", AttrValueType.eFLOAT, obj.Tf, Unit.mm);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_B", AttrValueType.eFLOAT, obj.B, Unit.mm);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_L", AttrValueType.eFLOAT, obj.L, Unit.mm);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_Type", AttrValueType.eINT, obj.Placement);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_Reverse", AttrValueType.eINT, obj.Reverse);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_StartX", AttrValueType.eFLOAT, obj.Start, Unit.mm);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_StartXd", AttrValueType.eFLOAT, obj.StartDelta, Unit.mm);
            this.serializer.SerializeAttr("HAUNCHED_MEMBER_OnBeamEnd", AttrValueType.eINT, obj.OnBeamEnd);
        }

        /// <summary>
        /// Unlike HaunchedMember, the heights here use Unit.noUnit. EccentricityAdjustment is
        /// stored as TAPERED_MEMBER_ModEccentricity.
        /// </summary>
        public void Serialize(TaperedMember obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.TAPERED_MEMBER);
            this.serializer.SerializeAttr("TAPERED_MEMBER_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("TAPERED_MEMBER_OnMemberID", AttrValueType.eGUID, obj.Beam);
            this.serializer.SerializeAttr("TAPERED_MEMBER_Hstart", AttrValueType.eFLOAT, obj.StartHeight, Unit.noUnit);
            this.serializer.SerializeAttr("TAPERED_MEMBER_Hend", AttrValueType.eFLOAT, obj.EndHeight, Unit.noUnit);
            this.serializer.SerializeAttr("TAPERED_MEMBER_Format", AttrValueType.eINT, obj.Format);
            this.serializer.SerializeAttr("TAPERED_MEMBER_ModEccentricity", AttrValueType.eINT, obj.EccentricityAdjustment);
            this.serializer.SerializeAttr("TAPERED_MEMBER_DStart", AttrValueType.eFLOAT, obj.DStart, Unit.noUnit);
            this.serializer.SerializeAttr("TAPERED_MEMBER_DEnd", AttrValueType.eFLOAT, obj.DEnd, Unit.noUnit);
        }

        /// <summary>
        /// The Obsolete attribute marks this overload, but its body still writes a full REBAR
        /// record, with every numeric value tagged Unit.noUnit.
        /// </summary>
        [Obsolete("Not yet supported!")]
        public void Serialize(Rebar obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.REBAR);

            this.serializer.SerializeAttr("REBAR_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("REBAR_Elasticity", AttrValueType.eDOUBLE, obj.Elasticity, Unit.noUnit);
            this.serializer.SerializeAttr("REBAR_Poisson", AttrValueType.eDOUBLE, obj.Poisson, Unit.noUnit);
            this.serializer.SerializeAttr("REBAR_Thermal", AttrValueType.eDOUBLE, obj.Thermal, Unit.noUnit);
            this.serializer.SerializeAttr("REBAR_Gravity", AttrValueType.eDOUBLE, obj.Density, Unit.noUnit);
            this.serializer.SerializeAttr("REBAR_Fyk", AttrValueType.eDOUBLE, obj.Fyk, Unit.noUnit);
            this.serializer.SerializeAttr("REBAR_EpsSu", AttrValueType.eDOUBLE, obj.EpsSu, Unit.noUnit);
            this.serializer.SerializeAttr("REBAR_ExportName", AttrValueType.eSTRING, obj.ExportName);
        }

        /// <summary>
        /// Property and attribute suffixes are offset by one: EpsC1 goes to CONCRETE_EpsC0, EpsC2
        /// to CONCRETE_EpsC1 and EpsC3 to CONCRETE_EpsC2, and EpsCu follows the same pattern. Keep
        /// this mapping when adding fields.
        /// </summary>
        public void Serialize(Concrete obj)
        {
            if (IsRedundancyInBufferedObjects(obj)) return;

            this.SerializeBase(obj, (int)ObjectType.CONCRETE);
            this.serializer.SerializeAttr("CONCRETE_Name", AttrValueType.eSTRING, obj.Name);
            this.serializer.SerializeAttr("CONCRETE_Elasticity", AttrValueType.eDOUBLE, obj.Elasticity, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_Fck", AttrValueType.eDOUBLE, obj.Fck, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_Fctk", AttrValueType.eDOUBLE, obj.Fctk, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_Creep", AttrValueType.eDOUBLE, obj.FinalCreep, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_Poisson", AttrValueType.eDOUBLE, obj.Poisson, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_Thermal", AttrValueType.eDOUBLE, obj.Thermal, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_Gravity", AttrValueType.eDOUBLE, obj.Density, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_ModelType", AttrValueType.eINT, obj.ModelType);
            this.serializer.SerializeAttr("CONCRETE_EpsC0", AttrValueType.eDOUBLE, obj.EpsC1, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_EpsCu0", AttrValueType.eDOUBLE, obj.EpsCu1, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_Eta", AttrValueType.eDOUBLE, obj.Eta, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_EpsC1", AttrValueType.eDOUBLE, obj.EpsC2, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_EpsCu1", AttrValueType.eDOUBLE, obj.EpsCu2, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_EpsC2", AttrValueType.eDOUBLE, obj.EpsC3, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_EpsCu2", AttrValueType.eDOUBLE, obj.EpsCu3, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_Exp", AttrValueType.eDOUBLE, obj.Exponent, Unit.noUnit);
            this.serializer.SerializeAttr("CONCRETE_ExportName", AttrValueType.eSTRING, obj.ExportName);
        }

        /// <summary>
        /// Initialized to a DBBinaryWriter, but the constructor's PrepareSchema replaces it first
        /// with the schema parser and then with a new DBBinaryWriter. The writer created here is
        /// therefore not the one that receives data.
        /// </summary>
        ICSDBWriter serializer = new DBBinaryWriter();
        /// <summary>
        /// Thrown by the default HandleDifferentObjectsSameGuid when two distinct instances share
        /// an InstanceGuid. A is the object already buffered, B the newcomer, and Guid the shared
        /// key.
        /// </summary>
        public class DifferentObjectsWithSameGUIDException : ApplicationException
        {
            public ISerializable A { get; }
            public ISerializable B { get; }
            public Guid Guid { get; }

            public DifferentObjectsWithSameGUIDException(ISerializable a, ISerializable b, Guid guid)
            {
                A = a;
                B = b;
                Guid = guid;
            }
        }

        /// <summary>
        /// Holds every object that entered a Serialize overload since the last clear, keyed by
        /// InstanceGuid. An object is registered before its dependencies are serialized, which is
        /// what stops recursion on cycles. WriteSchema reads this buffer for metadata, and
        /// PrepareSchema and WriteBinaryData empty it.
        /// </summary>
        Dictionary<Guid, ISerializable> bufferedObjects = new Dictionary<Guid, ISerializable>();

        /// <summary>
        /// Schema JSON produced once by PrepareSchema. WriteSchema combines it with metadata on
        /// each call; strings are immutable, so the stored text stays the same.
        /// </summary>
        string schemaBuffer { get; set; } = "";

        /// <summary>
        /// Cache keyed by exact runtime type. It is filled during PrepareSchema for each type whose
        /// blank instance reached Serialize(ModelObject), and on demand for types first met later.
        /// </summary>
        Dictionary<Type, Action<ModelObject, ICSDBWriter>> dynamicSerializers = new Dictionary<Type, Action<ModelObject, ICSDBWriter>>();

        /// <summary>
        /// Writes the schema text with metadata taken from the current buffer: the number of Beam
        /// objects and whether any IResult is present. Call it after serializing the model and
        /// before WriteBinaryData, which clears the buffer; afterwards the count would be 0 and the
        /// flag false. Example: a buffer holding 3 beams and no results passes nBeams=3 and
        /// containsResults=false.
        /// </summary>
        public void WriteSchema(Stream stream, bool prefixSize = false)
        {
            int nBeams =
                bufferedObjects
                    ?.Where((KeyValuePair<Guid, ISerializable> kv) => kv.Value is NorroRex.ModelObjects.Structural.Beam)
                    ?.Count() ?? 0;

            bool containsResults =
                bufferedObjects
                    ?.Where((KeyValuePair<Guid, ISerializable> kv) => kv.Value is NorroRex.ModelObjects.Result.IResult)
                    ?.Any() ?? false;

            var schema = CSDBSchema.AddMetaData(schemaBuffer, nBeams, containsResults);

            // The text is first encoded into a memory stream so that its byte length is known
            // before anything reaches the target stream. leaveOpen keeps tmp usable after the
            // StreamWriter is disposed.
            Stream tmp = new MemoryStream();
            using (var sw = new StreamWriter(tmp, ElroFenFile.Encoding, 1024, true))
            {
                sw.Write(schema);
                sw.Flush();
            }

            tmp.Position = 0;

            // With prefixSize, the byte length of the encoded schema is written first as an 8-byte
            // long, and the BinaryWriter leaves the caller's stream open. Example: 1500 bytes of
            // schema are preceded by the long value 1500.
            if (prefixSize)
            {
                using (var bw = new BinaryWriter(stream, ElroFenFile.Encoding, true))
                {
                    bw.Write((long)tmp.Length);
                }
            }

            // Copies the whole encoded schema in one pass, using its length as the copy buffer
            // size.
            tmp.CopyTo(stream, (int)tmp.Length);
        }

        /// <summary>
        /// Builds the schema by serializing one blank instance of each eligible model type into a
        /// CSDBSchemaParser. A missing parameterless constructor, or one that throws, aborts
        /// construction of the DBSerializer with an exception. Afterwards the buffer is emptied so
        /// that the blank instances do not count as model data, and a fresh DBBinaryWriter takes
        /// over. The dynamic serializers built along the way stay cached.
        /// </summary>
        private void PrepareSchema()
        {
            // The parser receives a lookup into dynamicObjIDtoTypeName so it can name records
            // whose id came from BuildDynamicSerializer. Each entry is added there before the
            // delegate that writes that id can run.
            serializer = schemaParser = new CSDBSchemaParser(objId => dynamicObjIDtoTypeName[objId]);

            var definedIn = typeof(ModelObject).Assembly.GetName().Name;
            // Types come from the assembly that defines ModelObject and from every loaded assembly
            // that references it by simple name. AppDomain.GetAssemblies returns only assemblies
            // already loaded, so model types in assemblies not yet loaded are not part of the
            // schema. Distinct drops repeated types.
            foreach (var type in
                AppDomain
                    .CurrentDomain
                    .GetAssemblies()
                    .Where(a => a.GetName().Name == definedIn
                             || 0 < a.GetReferencedAssemblies().Where(x => x.Name == definedIn).Count()
                          )
                    .SelectMany(a => a.GetTypes())
                    .Distinct()
            )
            {
                // BindingFlags include NonPublic, so private and protected parameterless
                // constructors also count. Passing Type.EmptyTypes selects only the constructor
                // with no parameters.
                var constructor = type.GetConstructor(
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null,
                    Type.EmptyTypes,
                    null
                );

                // Abstract types, including interfaces, and types marked DontSerialize are
                // skipped. A missing constructor is an error only for a type that passes this
                // test; other types without one are ignored.
                if (typeof(ModelObject).IsAssignableFrom(type) && !type.IsAbstract && type.GetCustomAttribute<DontSerialize>() == null)
                {
                    if (constructor != null)
                    {
                        try
                        {
                            // The blank instance's own Serialize method is called with this
                            // serializer. While serializer is the parser, everything it writes
                            // goes into the schema, not into binary output.
                            var obj = constructor.Invoke(null);
                            (obj as ModelObject).Serialize(this);
                        }
                        catch (Exception e)
                        {
                            // The try block covers both the constructor call and the serialization
                            // of the blank instance. An exception from either one surfaces as this
                            // ApplicationException, with the original as its inner exception.
                            throw new ApplicationException("Error: the parameterless constructor of " + constructor.DeclaringType.Name + " class threw an exception which is forbidden!",
                                e);
                        }
                    }
                    else
                    {
                        throw new Exception("Classes to be serialized with this must implement parameterless constructor! Problematic type: " + type.ToString());
                    }
                }
            }


            // The schema is stored as JSON indented by 2, with a trailing CRLF.
            schemaBuffer = schemaParser.Schema.ToJSON().ToString(2) + "\r\n";
            // The blank instances were registered by the guid check. Clearing them keeps them out
            // of WriteSchema's counts and frees their guids for real objects.
            bufferedObjects.Clear();



                schemaParser = (CSDBSchemaParser)(serializer);

            // From here on, Serialize overloads write data records. The dynamic serializers built
            // above are reused with this writer.
            serializer = new DBBinaryWriter();
        }

        /// <summary>
        /// Hands the output to the DBBinaryWriter, then empties the guid buffer. The same objects
        /// can then be serialized again in a later batch, and a WriteSchema call afterwards sees no
        /// objects. The as-cast needs the current writer to be a DBBinaryWriter.
        /// </summary>
        public void WriteBinaryData(Stream stream, bool prefixed = false)
        {

            (serializer as DBBinaryWriter).WriteBinaryData(stream, prefixed);

            // Clearing after the write means GetBufferedObjects returns an empty copy from here
            // until the next Serialize call.
            bufferedObjects.Clear();
        }

        /// <summary>
        /// Called when an incoming object's guid is already buffered for a different instance. It
        /// receives the buffer and the newcomer, and the default throws
        /// DifferentObjectsWithSameGUIDException. A replacement that returns normally leaves the
        /// first instance in the buffer and the newcomer unwritten, because the guid check still
        /// reports the newcomer as redundant.
        /// </summary>
        public Action<Dictionary<Guid, ISerializable>, IModelObject> HandleDifferentObjectsSameGuid { get; set; } = (bufferedObjects, obj) => { throw new DifferentObjectsWithSameGUIDException(bufferedObjects[obj.InstanceGuid], obj, obj.InstanceGuid); };

        /// <summary>
        /// DefaultOwnerGuid does not affect the schema pass, because SerializeBase skips the owner
        /// rule while the writer is the schema parser. Construction does real work: it scans loaded
        /// assemblies and serializes a blank object of every eligible type.
        /// </summary>
        public DBSerializer(Guid? defaultOwnerGuid = null)
        {
            this.DefaultOwnerGuid = defaultOwnerGuid;

            if (schemaParser == null)
                PrepareSchema();
        }

        /// <summary>
        /// Returns true when the guid is already buffered, which tells the caller to write nothing;
        /// otherwise it records the object and returns false. The stored object is compared by
        /// reference. The same instance passed twice is skipped without any call, while a different
        /// instance with an equal guid goes to HandleDifferentObjectsSameGuid. Example: serializing
        /// node n and then n again writes one record; serializing n and then a copy n2 carrying n's
        /// guid calls the handler for n2.
        /// </summary>
        bool IsRedundancyInBufferedObjects(IModelObject serializable)
        {
            if (this.bufferedObjects.ContainsKey(serializable.InstanceGuid))
            {
                if (bufferedObjects[serializable.InstanceGuid] != (ISerializable)serializable)
                {
                    this.HandleDifferentObjectsSameGuid(bufferedObjects, serializable);
                }

                return true;
            }
            else
            {
                // The explicit cast to ISerializable throws InvalidCastException for an
                // IModelObject that does not also implement ISerializable.
                this.bufferedObjects.Add(serializable.InstanceGuid, (ISerializable)serializable);
            }

            return false;
        }

        /// <summary>
        /// Maps each dynamic type id to its serialization name. BuildDynamicSerializer writes it,
        /// and the schema parser reads it through its lookup lambda; the indexer throws
        /// KeyNotFoundException for an id that was never added.
        /// </summary>
        Dictionary<int, string> dynamicObjIDtoTypeName = new Dictionary<int, string>();
    }
}
