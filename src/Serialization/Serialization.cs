using Jalmenex.Common.Tools.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Jalmenex.Common.Tools.Serialization
{
    public static class Serialization
    {
        /// <summary>
        /// Uses DataContractSerializer to serialize selected object instance to XML stream (string)
        /// </summary>
        /// <param name="obj">Object instance for serialization</param>
        /// <param name="knownTypes">List of known types to use for serialization formatting (can be empty but no NULL)</param>
        /// <returns>Object instance in the form of XML string</returns>
        public static string Serialize(object obj, Type[] knownTypes)
        {
            try
            {
                var settings = new XmlWriterSettings { Indent = true, CloseOutput = false };

                using (MemoryStream memoryStreamOut = new MemoryStream())
                {
                    using (XmlWriter writer = XmlWriter.Create(memoryStreamOut, settings))
                    {
                        new DataContractSerializer(obj.GetType(), knownTypes).WriteObject(writer, obj);
                        writer.Close();
                    }
                    memoryStreamOut.Position = 0; // Read from the beginning

                    using (StreamReader reader = new StreamReader(memoryStreamOut))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                JalmenexLogging.LogErrorException(typeof(Serialization), nameof(Serialize), string.Empty, ex);
                throw;
            }
        }

        /// <summary>
        /// Uses DataContractSerializer to deserialize XML to new instance of selected type
        /// </summary>
        /// <param name="xml">Object XML in string form</param>
        /// <param name="toType">Resulting object type</param>
        /// <param name="knownTypes">List of known types to use for deserialization(can be empty but no NULL)</param>
        /// <returns>New instance of object type with deserialized properties</returns>
        public static object Deserialize(string xml, Type toType, Type[] knownTypes)
        {
            Stopwatch s = new Stopwatch();
            s.Start();

            try
            {
                using (Stream stream = new MemoryStream())
                {
                    byte[] data = Encoding.UTF8.GetBytes(xml);
                    stream.Write(data, 0, data.Length);
                    stream.Position = 0;
                    return new DataContractSerializer(toType, knownTypes).ReadObject(stream);
                }
            }
            catch (Exception ex)
            {
                JalmenexLogging.LogErrorException(typeof(Serialization), nameof(Deserialize), string.Empty, ex);
                throw;
            }
            finally
            {
                s.Stop();
            }
        }

        /// <summary>
        /// Uses XmlSerializer to serialize selected object instance to XML stream (string)
        /// </summary>
        /// <param name="obj">Object instance for serialization</param>
        /// <param name="type">Type of object instance</param>
        /// <param name="extraTypes">List of known types to use for serialization formatting (can be empty but no NULL)</param>
        /// <returns>Object instance in the form of XML string</returns>
        public static string SerializeXml(object obj, Type type, Type[] extraTypes = null)
        {
            using (MemoryStream memoryStreamOut = new MemoryStream())
            {
                using (StreamReader reader = new StreamReader(memoryStreamOut))
                {
                    XmlSerializer serializer = new XmlSerializer(obj.GetType(), extraTypes);
                    var settings = new XmlWriterSettings
                    {
                        Indent = true,
                        IndentChars = " ",
                        OmitXmlDeclaration = true,
                        Encoding = new UTF8Encoding(false)
                    };
                    using (var writer = XmlWriter.Create(memoryStreamOut, settings))
                    {
                        serializer.Serialize(writer, obj);
                        memoryStreamOut.Position = 0;
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Uses XmlSerializer to deserialize XML to new instance of selected type
        /// </summary>
        /// <param name="xml">Object XML in string form</param>
        /// <param name="type">Resulting object type</param>
        /// <param name="extraTypes">List of known types to use for deserialization (can be empty but no NULL)</param>
        /// <returns>New instance of object type with deserialized properties</returns>
        public static object DeserializeXml(string xml, Type type, Type[] extraTypes = null)
        {
            try
            {
                using (Stream stream = new MemoryStream())
                {
                    byte[] data = Encoding.UTF8.GetBytes(xml);
                    stream.Write(data, 0, data.Length);
                    stream.Position = 0;
                    XmlSerializer xmls = new XmlSerializer(type, extraTypes);
                    return xmls.Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                JalmenexLogging.LogErrorException(typeof(Serialization), nameof(DeserializeXml), string.Empty, ex);
                throw;
            }
        }

        /// <summary>
        /// Uses DataContractJsonSerializer to serialize selected object instance to JSON stream (string)
        /// </summary>
        /// <param name="obj">Object instance for serialization</param>
        /// <param name="knownTypes">List of known types to use for serialization formatting (can be empty but no NULL)</param>
        /// <returns>Object instance in the form of JSON string</returns>
        public static string SerializeJson(object obj, Type[] knownTypes)
        {
            using (MemoryStream memoryStreamOut = new MemoryStream())
            {
                new DataContractJsonSerializer(obj.GetType(), knownTypes).WriteObject(memoryStreamOut, obj);
                memoryStreamOut.Position = 0;
                using (StreamReader reader = new StreamReader(memoryStreamOut))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Uses DataContractJsonSerializer to deserialize JSON to new instance of selected type
        /// </summary>
        /// <param name="json">Object JSON in string form</param>
        /// <param name="type">Resulting object type</param>
        /// <param name="knownTypes">List of known types to use for deserialization (can be empty but no NULL)</param>
        /// <returns>New instance of object type with deserialized properties</returns>
        public static object DeserializeJson(string json, Type type, Type[] knownTypes)
        {
            using (MemoryStream memoryStreamIn = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return new DataContractJsonSerializer(type, knownTypes).ReadObject(memoryStreamIn);
            }
        }
    }
}
