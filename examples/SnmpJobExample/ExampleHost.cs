using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Xml;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Security;
using ValteMex.JobEngine.Streaming;

namespace SnmpJobExample
{
    /// <summary>
    /// Plays the JobEngine host for one job: serves the job description with its credential opened by the
    /// engine's RSA key, and keeps every result stream the job writes.
    /// </summary>
    public class ExampleHost : IJobExecutionHost, IJobDescriptionService, IJobResultStorage
    {
        private readonly Dictionary<string, MemoryStream> _streams = new Dictionary<string, MemoryStream>();

        public ExampleHost(JobDescription description, RSA engineKey)
        {
            // The engine hands the job its credential in plain XML; the DataContract reader is the only way
            // to set Credential.Data.
            XmlElement plain = XmlEncryptionHelper.RSADecrypt(description.Credential.Data, "rsaKey", engineKey);
            var serializer = new DataContractSerializer(typeof(Credential));
            var document = new XmlDocument();
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, description.Credential);
                stream.Position = 0;
                document.Load(stream);
            }
            document.GetElementsByTagName("Data")[0].InnerXml = plain.OuterXml;
            description.Credential = (Credential)serializer.ReadObject(new XmlNodeReader(document));
            JobDescription = description;
        }

        public JobDescription JobDescription { get; private set; }

        public T GetHostService<T>()
        {
            return this is T ? (T)(object)this : default(T);
        }

        public Stream CreateStream(string streamName)
        {
            var stream = new MemoryStream();
            _streams[streamName] = stream;
            return stream;
        }

        public byte[] GetResult(string streamName)
        {
            MemoryStream stream;
            return _streams.TryGetValue(streamName, out stream) ? stream.ToArray() : null;
        }
    }
}
