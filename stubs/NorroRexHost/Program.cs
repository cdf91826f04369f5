// Stands in for the NorroRex desktop program, which cannot be had here. It serves the named pipe toNorroRexPipe the way
// NorroRex.Connection.ConnectionHandler uses it, one connection at a time: it keeps the model it is sent (decoded with the
// library's DBDeSerializer), answers SendObjsByTypes with the objects of the asked types (written with the library's
// DBSerializer), deletes by GUID and by owner, records each CSPI and descript command, and stops on the CSPI "EXIT".
using NorroRex.Connection;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using NorroRex.Serialization.Diff;
using RentaZa.Serialization.Desc;
using RentaZa.Util.Other;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;

namespace NorroRexHost
{
    /// <summary>A CSPI or descript command as received: its command word and the strings it carried.</summary>
    public record RecordedCommand(string Command, IReadOnlyList<string> Values);

    public static class Host
    {
        public const string PipeName = "toNorroRexPipe";
        static readonly string[] commands = { "ReadSchema", "ReadModelData", "DeleteByOwner", "DeleteByGUID", "DeleteAll", "StopListening",
            "WaitForNorroRex", "SendModel", "SendObjsByTypes", "ExecuteCSPI", "ExecuteDescriptFile" };

        /// <summary>The model NorroRex holds.</summary>
        public static NorroRexModel Model { get; private set; } = new NorroRexModel();
        /// <summary>The CSPI and descript commands received, in order.</summary>
        public static ConcurrentQueue<RecordedCommand> Recorded { get; } = new ConcurrentQueue<RecordedCommand>();

        public static void Main() => Run(CancellationToken.None);

        /// <summary>Serves the pipe with an empty model until a CSPI "EXIT" comes or <paramref name="token"/> is cancelled.</summary>
        public static void Run(CancellationToken token)
        {
            Model = new NorroRexModel();
            Recorded.Clear();
            using var server = new NamedPipeServerStream(PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte);
            Console.WriteLine("NorroRex stand-in: serving " + PipeName);
            bool exit = false;
            while (!exit)
            {
                try
                {
                    server.WaitForConnectionAsync(token).GetAwaiter().GetResult();
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                try
                {
                    exit = Serve(new BinaryReader(server, Encoding.Unicode, true), server);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("NorroRex stand-in: connection dropped: " + e.Message);
                }
                server.Disconnect();
            }
        }

        /// <summary>Handles the commands of one connection until the client closes it; true if one was the CSPI "EXIT".</summary>
        static bool Serve(BinaryReader reader, Stream pipe)
        {
            bool exit = false;
            byte[] schema = null;
            for (string command = ReadCommand(reader); command != null; command = ReadCommand(reader))
            {
                Console.WriteLine("NorroRex stand-in: " + command);
                switch (command)
                {
                    case "ReadSchema":
                        schema = ReadExactly(reader, checked((int)reader.ReadInt64()));
                        break;
                    case "ReadModelData":
                        Keep(schema, ReadExactly(reader, checked((int)reader.ReadUInt64())));
                        break;
                    case "DeleteAll":
                        Model = new NorroRexModel();
                        break;
                    case "DeleteByGUID":
                        Delete(ReadGuids(reader, GuidUtil.FromBigEndianByteArray), obj => obj.InstanceGuid);
                        break;
                    case "DeleteByOwner":
                        Delete(ReadGuids(reader, GuidUtil.FromBigEndianByteArray), obj => obj.OwnerGuid);
                        break;
                    case "SendObjsByTypes":
                        SendObjsByTypes(pipe, ReadStrings(ReadExactly(reader, checked((int)reader.ReadUInt64()))));
                        break;
                    case "ExecuteCSPI":
                    case "ExecuteDescriptFile":
                        var values = ReadStrings(ReadExactly(reader, reader.ReadInt32()));
                        Recorded.Enqueue(new RecordedCommand(command, values));
                        exit |= command == "ExecuteCSPI" && values.FirstOrDefault() == "EXIT\n";
                        break;
                }
            }
            return exit;
        }

        /// <summary>Reads one UTF-16LE command word (the names are prefix-free); null if the client closed the connection.</summary>
        static string ReadCommand(BinaryReader reader)
        {
            var word = new StringBuilder();
            while (!commands.Contains(word.ToString()))
            {
                byte[] unit = reader.ReadBytes(2);
                if (unit.Length == 0 && word.Length == 0)
                    return null;
                if (unit.Length < 2 || word.Length == commands.Max(c => c.Length))
                    throw new InvalidDataException("Unknown command: " + word);
                word.Append(Encoding.Unicode.GetString(unit));
            }
            return word.ToString();
        }

        static byte[] ReadExactly(BinaryReader reader, int count)
        {
            byte[] bytes = reader.ReadBytes(count);
            return bytes.Length == count ? bytes : throw new EndOfStreamException();
        }

        static List<string> ReadStrings(byte[] bytes)
        {
            var reader = new BinaryReader(new MemoryStream(bytes), Encoding.Unicode);
            var strings = new List<string>();
            while (reader.BaseStream.Position < bytes.Length)
                strings.Add(reader.ReadString());
            return strings;
        }

        static HashSet<Guid> ReadGuids(BinaryReader reader, Func<byte[], Guid> toGuid) =>
            ReadExactly(reader, reader.ReadInt32()).Chunk(16).Select(toGuid).ToHashSet();

        /// <summary>Adds the objects received; an object with the GUID of one already held replaces it.</summary>
        static void Keep(byte[] schema, byte[] data)
        {
            var staticSchema = DBDeSerializer.BuildStaticSchema(DBDeSerializer.ReadDynamicSchemaJSON(new MemoryStream(schema)));
            var received = new DBDeSerializer().DeserializeBinaryStream(new MemoryStream(data), staticSchema, out _);
            Delete(received.AsList.Select(obj => obj.InstanceGuid).ToHashSet(), obj => obj.InstanceGuid);
            Model.Add(received.AsList);
        }

        static void Delete(HashSet<Guid> guids, Func<ModelObject, Guid> key)
        {
            foreach (var obj in Model.AsList.Where(obj => guids.Contains(key(obj))).ToList())
                Model.Remove(obj);
        }

        /// <summary>Answers with the schema (i32 length) and the objects of the asked types (u64 length), with what they refer to.</summary>
        static void SendObjsByTypes(Stream pipe, List<string> typeNames)
        {
            // The type each object is written under, read back from the model written as a file.
            Action<Dictionary<Guid, ISerializable>, NorroRex.ModelObjects.IModelObject> firstWins = (_, _) => { };
            var file = new MemoryStream();
            ConnectionHandler.Save(Model, file, differentObjsSameGuidHandler: firstWins);
            file.Position = 0;
            var dynamicObj = ObjectType.DYNAMIC_OBJ.ToString();
            var guids = DiffBasis.DeserializeToDynamicProxy(file)
                .Where(p => typeNames.Contains(Enum.TryParse<ObjectType>(p.Desc.ObjType, out _) ? p.Desc.ObjType : dynamicObj))
                .Select(p => p.InstanceGuid).ToHashSet();

            var writer = new DBSerializer(Guid.Empty) { HandleDifferentObjectsSameGuid = firstWins };
            foreach (var obj in Model.AsList.Where(obj => guids.Contains(obj.InstanceGuid)))
                obj.Serialize(writer);
            var schema = new MemoryStream();
            writer.WriteSchema(schema);
            using (var bw = new BinaryWriter(pipe, ElroFenFile.Encoding, true))
            {
                bw.Write((int)schema.Length);
                bw.Write(schema.ToArray());
            }
            writer.WriteBinaryData(pipe, true);
        }
    }
}
