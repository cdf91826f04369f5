using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using NorroRex.Serialization.CSDBDeserialization;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Desc;
using RentaZa.Util.Other;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace NorroRex.Connection
{
    public static class ConnectionHandler
    {
        static NamedPipeClientStream toNorroRexPipe;
        static readonly System.Text.Encoding commandEncoding = new System.Text.UnicodeEncoding(false, false);
        static class IPCCommands
        {
            public static readonly string ReadSchema = "ReadSchema";
            public static readonly string ReadModelData = "ReadModelData";
            public static readonly string DeleteByOwner = "DeleteByOwner";
            public static readonly string DeleteByGUID = "DeleteByGUID";
            public static readonly string DeleteAll = "DeleteAll";
            public static readonly string StopListening = "StopListening";
            public static readonly string WaitForNorroRex = "WaitForNorroRex";
            public static readonly string SendModel = "SendModel";
            public static readonly string SendObjsByTypes = "SendObjsByTypes";
            public static readonly string ExecuteCSPI = "ExecuteCSPI";
            public static readonly string ExecuteDescriptFile = "ExecuteDescriptFile";
        }
        static void Connect(TimeSpan? _timeout = null)
        {
            TimeSpan timeout = _timeout ?? TimeSpan.FromSeconds(10);
            toNorroRexPipe = new NamedPipeClientStream(".", "toNorroRexPipe", PipeDirection.InOut, PipeOptions.None);
            toNorroRexPipe.Connect((int)timeout.TotalMilliseconds);
        }
        // PipeStream.WaitForPipeDrain is supported on Windows only.
        static void WaitForPipeDrain()
        {
            if (OperatingSystem.IsWindows())
                toNorroRexPipe.WaitForPipeDrain();
        }

        /// <summary>
        /// Retrieves all objects of a specified types from the actual loaded NorroRex model.
        /// </summary>
        /// <param name="types">List of all required ObjectTypes to be retrieved. If left blank, all supported ObjectTypes are returned, including user extensions.</param>
        /// <param name="timeout">Maximum time to wait for a response from NorroRex. Throws a TimeOutException upon timing out. Default is 10s.</param>
        /// <returns>A NorroRexModel containing all returned objects.</returns>
        public static NorroRexModel GetObjsByType(IEnumerable<ObjectType> types = null, TimeSpan? timeout = null) =>
            GetObjsByType(out var _, types, timeout);

        /// <summary>
        /// Retrieves all objects of a specified types from the actual loaded NorroRex model. 
        /// Indentifies any errors observable during the deserialization of the returned objects.
        /// </summary>
        /// <param name="errors">If an error is observed during the deserializaiton of an object, then it is dumped in this object.</param>
        /// <param name="types">List of all required ObjectTypes to be retrieved. If left blank, all supported ObjectTypes are returned, including user extensions.</param>
        /// <param name="_timeout">Maximum time to wait for a response from NorroRex. Throws a TimeOutException upon timing out. Default is 10s.</param>
        /// <returns>A NorroRexModel containing all returned objects.</returns>
        public static NorroRexModel GetObjsByType(out IErrorLog errors, IEnumerable<ObjectType> types = null, TimeSpan? _timeout = null)
        {
            TimeSpan timeout = _timeout ?? TimeSpan.FromSeconds(10);
            IErrorLog _errors = null;

            NorroRexModel result = WithTimeout(() =>
            {
                types ??= _types;
                Connect(timeout);
                using (var sw = new StreamWriter(toNorroRexPipe, commandEncoding, 1024, false))
                {
                    sw.Write(IPCCommands.SendObjsByTypes);
                    sw.Flush();

                    using (var binaryWriter = new BinaryWriter(toNorroRexPipe, ElroFenFile.Encoding, true))
                    {
                        MemoryStream ms = new MemoryStream();
                        using (var tmpWriter = new BinaryWriter(ms, commandEncoding, false))
                        {
                            foreach (ObjectType type in types)
                            {
                                tmpWriter.Write(type.ToString());
                            }
                            binaryWriter.Write((ulong)ms.Length);
                            ms.Position = 0;
                            ms.CopyTo(toNorroRexPipe);
                        }
                    }

                    BinaryReader br = new BinaryReader(toNorroRexPipe, ElroFenFile.Encoding, true);
                    int schemaLength = br.ReadInt32();
                    MemoryStream schemaStream = new MemoryStream();
                    schemaStream.Write(br.ReadBytes(schemaLength), 0, schemaLength);
                    schemaStream.Position = 0;

                    ulong dataLength = br.ReadUInt64();
                    MemoryStream dataStream = new MemoryStream();
                    dataStream.Write(br.ReadBytes((int)dataLength), 0, (int)dataLength);
                    dataStream.Position = 0;

                    DBDeSerializer deserializer = new DBDeSerializer();
                    DynamicSchema dynamicSchema = DBDeSerializer.ReadDynamicSchemaJSON(schemaStream);
                    return deserializer.DeserializeBinaryStream(dataStream, DBDeSerializer.BuildStaticSchema(dynamicSchema), out _errors);
                }
            }, timeout);
            errors = _errors;
            return result;
        }

        /// <summary>
        /// Deserializes a selected stream and returns the serialized NorroRex / extension objects.
        /// </summary>
        /// <param name="stream">A stream of MemoryStream type.</param>
        /// <returns>Returns a NorroRexModel object.</returns>
        public static NorroRexModel DeserializeStream(MemoryStream stream) =>
            DeserializeStream(stream, out _);

        /// <summary>
        /// Deserializes a selected stream and returns the serialized NorroRex / extension objects.
        /// Identifies errors encountered during the deserialization of any object.
        /// </summary>
        /// <param name="stream">A stream of type MemoryStream.</param>
        /// <param name="errors">Returns any errors encountered during the deserialization.</param>
        /// <returns>Returns a NorroRexModel object.</returns>
        public static NorroRexModel DeserializeStream(MemoryStream stream, out IErrorLog errors)
        {
            DBDeSerializer deserializer = new DBDeSerializer();
            return deserializer.DeserializeElroFenStream(stream, out errors);
        }

        /// <summary>
        /// Saves the model into the actual NorroRex data structure.
        /// </summary>
        static IReadOnlyDictionary<Guid, ISerializable> SaveToModel(NorroRexModel model, TimeSpan? _timeout = null, Action<Dictionary<Guid, ISerializable>, ModelObjects.IModelObject> duplicateGuidHandler = null, Guid defaultOwnerGuid = new Guid())
        {
            TimeSpan timeout = _timeout ?? TimeSpan.FromSeconds(10);
            return WithTimeout(() =>
            {
                Connect(timeout);
                using (var sw = new StreamWriter(toNorroRexPipe, commandEncoding, 1024, false))
                {
                    sw.Write(IPCCommands.ReadSchema);
                    sw.Flush();

                    var dbWriter = new DBSerializer()
                    {
                        DefaultOwnerGuid = defaultOwnerGuid
                    };
                    if (duplicateGuidHandler != null)
                        dbWriter.HandleDifferentObjectsSameGuid = duplicateGuidHandler;
                    dbWriter.WriteSchema(toNorroRexPipe, true);

                    sw.Write(IPCCommands.ReadModelData);
                    sw.Flush();
                    foreach (var obj in model.AsList.OrderBy(o => !(o is ILayer))) // a layer, such as a section, before the objects on it
                    {
                        if (obj != null && obj.IsValid())
                            obj?.Serialize(dbWriter);
                        else
                            throw new Exception("Not valid:" + obj);
                    }
                    var bufferedObjects = dbWriter.GetBufferedObjects();
                    dbWriter.WriteBinaryData(toNorroRexPipe, true);

                    sw.Write(IPCCommands.WaitForNorroRex);
                    sw.Flush();
                    WaitForPipeDrain();
                    return bufferedObjects;
                }

            }, timeout);
        }

        /// <summary>
        /// Sending a NorroRexModel, including extensions to NorroRex.
        /// </summary>
        /// <param name="model">Data container of type NorroRexModel.</param>
        /// <param name="_timeout">How long CSDBImportC will wait for CSPI to respond. Default should be changed, for big projects.</param>
        /// <param name="defaultOwnerGuid">Objects sent without a definite owner will be placed under this ownerGuid</param>
        public static IReadOnlyDictionary<Guid, ISerializable> SendModelToNorroRex(NorroRexModel model, TimeSpan? _timeout = null, Action<Dictionary<Guid, ISerializable>, ModelObjects.IModelObject> duplicateGuidHandler = null, Guid defaultOwnerGuid = new Guid()) =>
                SaveToModel(model, _timeout, duplicateGuidHandler: duplicateGuidHandler, defaultOwnerGuid: defaultOwnerGuid);

        /// <summary>
        /// Deletes all objects currently present in the NorroRex database.
        /// </summary>
        public static void DeleteAll()
        {
            Connect();
            using (var sw = new StreamWriter(toNorroRexPipe, commandEncoding, 1024, false))
            {
                sw.Write(IPCCommands.DeleteAll);
                sw.Flush();
                sw.Write(IPCCommands.WaitForNorroRex);
                sw.Flush();
                WaitForPipeDrain();
            }
        }
        /// <summary>
        /// Deletes any bars, assemblies, nodes, materials, cross section, user extended objects by selected GUIDs.
        /// </summary>
        public static void DeleteObjects(IEnumerable<ModelObjects.IModelObject> deletableObjects)
        {
            Connect();
            using (var sw = new StreamWriter(toNorroRexPipe, commandEncoding, 1024, false))
            {
                sw.Write(IPCCommands.DeleteByGUID);
                sw.Flush();

                using (var binaryWriter = new BinaryWriter(toNorroRexPipe, commandEncoding, true))
                {
                    MemoryStream ms = new MemoryStream();
                    binaryWriter.Write(16 * deletableObjects.Count());
                    var tmpWriter = new BinaryWriter(ms);

                    foreach (ModelObjects.General.ModelObject guid in deletableObjects)
                    {
                        tmpWriter.Write(guid.InstanceGuid.ToBigEndianByteArray());
                    }
                    ms.Position = 0;
                    ms.CopyTo(toNorroRexPipe);
                }
                sw.Write(IPCCommands.WaitForNorroRex);
                sw.Flush();
                WaitForPipeDrain();
            }
        }
        /// <summary>
        /// Tell NorroRex to perform an analysis.
        /// </summary>
        public static void StartAnalysis(TimeSpan timeout) => ExecuteCSPI(timeout, "ANALYSIS RUN\n");
        /// <summary>
        /// Tell NorroRex to perform a design.
        /// </summary>
        public static void StartDesign(TimeSpan timeout) => ExecuteCSPI(timeout, "DESIGN RUN\n");
        public static void CloseNorroRex(TimeSpan timeout) => ExecuteCSPI(timeout, "EXIT\n");
        public static void ExecuteDescript(TimeSpan timeout, string descriptCode) => ExecuteCSPI(timeout, descriptCode);
        /// <summary>
        /// Tell NorroRex to execute a descript file.
        /// </summary>
        public static void ExecuteDescriptFile(TimeSpan timeout, FileInfo descriptFile) => ExecuteDescriptFile(timeout, descriptFile, new Dictionary<string, string>());
        /// <summary>
        /// Tell NorroRex to execute a descript file.
        /// </summary>
        public static void ExecuteDescriptFile(TimeSpan timeout, FileInfo descriptFile, Dictionary<string, string> predefinedVariables)
        {
            WithTimeout(() =>
            {
                Connect(timeout);
                using (var sw = new StreamWriter(toNorroRexPipe, commandEncoding, 1024, false))
                {
                    sw.Write(IPCCommands.ExecuteDescriptFile);
                    sw.Flush();
                    using (var binaryWriter = new BinaryWriter(toNorroRexPipe, DBBinaryWriter.Encoding, true))
                    {
                        MemoryStream ms = new MemoryStream();
                        BinaryWriter tmpWriter = new BinaryWriter(ms, DBBinaryWriter.Encoding);
                        tmpWriter.Write(descriptFile.ToString());
                        tmpWriter.Write(predefinedVariables.Count.ToString());
                        foreach (var kvPair in predefinedVariables)
                        {
                            tmpWriter.Write(kvPair.Key + "=" + kvPair.Value);
                        }
                        binaryWriter.Write((int)ms.Length);
                        ms.Position = 0;
                        ms.CopyTo(toNorroRexPipe);
                    }
                    WaitForPipeDrain();
                    sw.Flush();

                    sw.Write(IPCCommands.WaitForNorroRex);
                    sw.Flush();
                    WaitForPipeDrain();
                }
            }, timeout);
        }
        static void ExecuteCSPI(TimeSpan timeout, string cspi)
        {
            WithTimeout(() =>
            {
                Connect(timeout);
                using (var sw = new StreamWriter(toNorroRexPipe, commandEncoding, 1024, false))
                {
                    sw.Write(IPCCommands.ExecuteCSPI);
                    sw.Flush();
                    using (var binaryWriter = new BinaryWriter(toNorroRexPipe, DBBinaryWriter.Encoding, true))
                    {
                        MemoryStream ms = new MemoryStream();
                        BinaryWriter tmpWriter = new BinaryWriter(ms, DBBinaryWriter.Encoding);
                        tmpWriter.Write(cspi);
                        binaryWriter.Write((int)ms.Length);
                        ms.Position = 0;
                        ms.CopyTo(toNorroRexPipe);
                    }
                    WaitForPipeDrain();
                    sw.Flush();

                    sw.Write(IPCCommands.WaitForNorroRex);
                    sw.Flush();
                    WaitForPipeDrain();
                }
            }, timeout);
        }

        public static void WithTimeout(Action action, TimeSpan timeout)
        {
            var task = Task.Run(action);
            if (Task.WhenAny(task, Task.Delay(timeout)).Result == task)
            {
                if (task.Exception != null)
                    throw task.Exception;
            }
            else
            {
                throw new TimeoutException();
            }
        }
        public static T WithTimeout<T>(Func<T> action, TimeSpan timeout)
        {
            var task = Task.Run(action);
            if (Task.WhenAny(task, Task.Delay(timeout)).Result == task)
            {
                return task.Result;
            }
            throw new TimeoutException();
        }

        static IEnumerable<ObjectType> _types => (IEnumerable<ObjectType>)Enum.GetValues(typeof(ObjectType));

        public static void DeleteOwnedObjects(IEnumerable<Guid> ownerGuids)
        {
            Connect();
            using (var sw = new StreamWriter(toNorroRexPipe, commandEncoding, 1024, false))
            {
                sw.Write(IPCCommands.DeleteByOwner);
                sw.Flush();

                using (var binaryWriter = new BinaryWriter(toNorroRexPipe, commandEncoding, true))
                {
                    MemoryStream ms = new MemoryStream();
                    binaryWriter.Write(16 * ownerGuids.Count());
                    var tmpWriter = new BinaryWriter(ms);

                    foreach (Guid guid in ownerGuids)
                    {
                        tmpWriter.Write(guid.ToBigEndianByteArray());
                    }

                    ms.Position = 0;
                    ms.CopyTo(toNorroRexPipe);
                }

                sw.Write(IPCCommands.WaitForNorroRex);
                WaitForPipeDrain();
            }
        }
        /// <summary>
        /// Saves the provided model to a filePath.
        /// </summary>
        /// <param name="model">The model to be saved.</param>
        /// <param name="filePath">Path to save the model to. Expects a valid *.elrofen file!</param>
        /// <param name="previewPNG">A byte array representing a PNG preview image of the model.</param>
        public static void Save(NorroRexModel model, string filePath, byte[] previewPNG = null,
            Action<Dictionary<Guid, ISerializable>, ModelObjects.IModelObject> differentObjsSameGuidHandler = null, Guid defaultOwnerGuid = default)
        {
            DirectoryInfo di = new FileInfo(filePath).Directory;
            di.Create();
            using (var fleStrm = new FileStream(filePath, FileMode.Create))
            {
                Save(model, fleStrm, previewPNG, differentObjsSameGuidHandler, defaultOwnerGuid);
            }
        }

        public static void Save(IEnumerable<ISerializable> model, string filePath, byte[] previewPNG = null,
            Action<Dictionary<Guid, ISerializable>, ModelObjects.IModelObject> differentObjsSameGuidHandler = null, Guid defaultOwnerGuid = default)
        {
            NorroRexModel tmp = new NorroRexModel();
            foreach (ISerializable obj in model)
            {
                tmp.Add(obj as NorroRex.ModelObjects.General.ModelObject);
            }

            Save(tmp, filePath, previewPNG, differentObjsSameGuidHandler, defaultOwnerGuid);
        }

        public static void Save(IEnumerable<ModelObjects.General.ModelObject> model, Stream stream, byte[] previewPNG = null,
            Action<Dictionary<Guid, ISerializable>, ModelObjects.IModelObject> differentObjsSameGuidHandler = null, Guid defaultOwnerGuid = new Guid())
        {
            Save(new NorroRexModel(model.ToList()), stream, previewPNG, differentObjsSameGuidHandler, defaultOwnerGuid);
        }

        /// <summary>
        /// Saves the provided model to a stream.
        /// </summary>
        /// <param name="model">The model to be saved.</param>
        /// <param name="stream">Destination stream.</param>
        /// <param name="previewPNG">A byte array representing a PNG preview image of the model.</param>
        public static void Save(NorroRexModel model, Stream stream, byte[] previewPNG = null,
            Action<Dictionary<Guid, ISerializable>, ModelObjects.IModelObject> differentObjsSameGuidHandler = null, Guid defaultOwnerGuid = new Guid())
        {
            var dbWriter = new DBSerializer()
            {
                DefaultOwnerGuid = defaultOwnerGuid
            };
            if (differentObjsSameGuidHandler != null)
                dbWriter.HandleDifferentObjectsSameGuid = differentObjsSameGuidHandler;

            foreach (var obj in model.AsList.OrderBy(o => !(o is ILayer))) // a layer, such as a section, before the objects on it
            {
                obj?.Serialize(dbWriter);
            }

            MemoryStream outStream = new MemoryStream(1024 * 1024); //initial capacity of 1 MB
            byte[] header = ElroFenFile.Encoding.GetBytes(ElroFenFile.ElroFenHeader);
            using (var archive = new System.IO.Compression.ZipArchive(outStream, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                using (var schemaEntryStream = archive
                    .CreateEntry(ElroFenFile.SCHEMAFILE,
                        System.IO.Compression.CompressionLevel.Fastest).Open())
                    dbWriter.WriteSchema(schemaEntryStream, false);
                using (var dataEntryStream = archive
                    .CreateEntry(ElroFenFile.DATAFILE,
                        System.IO.Compression.CompressionLevel.Fastest).Open())
                    dbWriter.WriteBinaryData(dataEntryStream, false);
                if (previewPNG != null)
                {
                    using (var previewEntryStream = archive
                        .CreateEntry(ElroFenFile.PREVIEW_PNG,
                            System.IO.Compression.CompressionLevel.Fastest).Open())
                    {
                        previewEntryStream.Write(previewPNG, 0, previewPNG.Length);
                    }
                }
            }
            stream.Write(header, 0, header.Length);
            outStream.Seek(0, SeekOrigin.Begin);
            outStream.CopyTo(stream);
        }
        public static NorroRexModel LoadImportFile(string filePath) => LoadImportFile(filePath, out _);
        public static NorroRexModel LoadImportFile(string filePath, out IErrorLog errors)
        {
            using (var fleStrm = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return LoadImportFile(fleStrm, out errors);
            }
        }
        public static NorroRexModel LoadImportFile(Stream stream) => LoadImportFile(stream, out _);
        public static NorroRexModel LoadImportFile(Stream stream, out IErrorLog errors)
        {
            MemoryStream tmpStream = new MemoryStream();
            stream.CopyTo(tmpStream);
            tmpStream.Position = 0; //Reset position indices
            return DeserializeStream(tmpStream, out errors);
        }
    }
}
