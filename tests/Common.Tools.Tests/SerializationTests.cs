/*
 * Round-trips values through the serialization helpers. It covers data contract XML and JSON with
 * a known type carried inside PropertyState, XmlSerializer with a plain class, and gzip
 * compression of text.
 */
using System.Runtime.Serialization;
using Jalmenex.Common.Tools.Serialization;
using Jalmenex.Common.Tools.UndoRedo;
using Xunit;
using SerializationHelper = Jalmenex.Common.Tools.Serialization.Serialization;

namespace Jalmenex.Common.Tools.Tests
{
    public class SerializationTests
    {
        [DataContract]
        public class Point
        {
            [DataMember]
            public int X { get; set; }
        }

        /// <summary>
        /// No data contract attributes: the XmlSerializer path works from its public read-write
        /// properties.
        /// </summary>
        public class Record
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public void DataContractRoundTripUsesKnownTypes()
        {
            // Point is carried in PropertyState's Value, so it is listed as a known type for both
            // serializing and deserializing.
            var knownTypes = new[] { typeof(Point) };
            string xml = SerializationHelper.Serialize(new PropertyState("Position", new Point { X = 3 }), knownTypes);

            var state = (PropertyState)SerializationHelper.Deserialize(xml, typeof(PropertyState), knownTypes);
            Assert.Equal("Position", state.Name);
            Assert.Equal(3, ((Point)state.Value).X);
        }

        [Fact]
        public void XmlSerializerRoundTrip()
        {
            string xml = SerializationHelper.SerializeXml(new Record { Name = "port", Count = 5 }, typeof(Record));

            var record = (Record)SerializationHelper.DeserializeXml(xml, typeof(Record));
            Assert.Equal("port", record.Name);
            Assert.Equal(5, record.Count);
        }

        [Fact]
        public void JsonRoundTrip()
        {
            string json = SerializationHelper.SerializeJson(new PropertyState("Position", new Point { X = 4 }), new[] { typeof(Point) });

            var state = (PropertyState)SerializationHelper.DeserializeJson(json, typeof(PropertyState), new[] { typeof(Point) });
            Assert.Equal(4, ((Point)state.Value).X);
        }

        [Fact]
        public void ZipThenUnzipGivesTextBack()
        {
            // Non-ASCII letters check that the text encoding survives the round trip.
            const string text = "Zażółć gęślą jaźń";
            byte[] zipped = FileZipping.Zip(text);

            // The first two bytes are the gzip header signature.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, new[] { zipped[0], zipped[1] });
            Assert.Equal(text, FileZipping.Unzip(zipped));
        }
    }
}
