using System;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

namespace ValteMex.JobEngine.Security
{
    /// <summary>
    /// Thin wrappers over EncryptedXml. Each decrypt method returns the element that replaced the
    /// EncryptedData, located by its position in the parent.
    /// </summary>
    public static class XmlEncryptionHelper
    {
        public static XmlElement RSAEncrypt(XmlElement elementToProtect, string encryptedElementName, RSA rsa, string keyName)
        {
            // Create or chose other symmetric algorithm to encrypt the data. 
            using (SymmetricAlgorithm aes = Rijndael.Create())
            {
                // Each call creates a fresh session key and IV. Only RSA protects the key, and
                // EncryptData prepends the IV to the cipher value.
                aes.KeySize = 256;
                aes.BlockSize = 128;

                // Use Microsoft implementation of EncryptedXml to encrypt the XML element by the 
                // symmetric algorithm. Encrypted xml element is MS own xml format.  
                EncryptedXml eXml = new EncryptedXml();
                // false encrypts the whole element, which matches the #Element type set below.
                byte[] xmlData = eXml.EncryptData(elementToProtect, aes, false);

                // Build the EncryptedData object that will hold the encrypted element data.
                EncryptedData encryptedData = new EncryptedData();
                encryptedData.Type = "http://www.w3.org/2001/04/xmlenc#Element";	// Element
                // This Id must equal the DataReference fragment below. "#" plus the same name ties
                // the key to this data.
                encryptedData.Id = encryptedElementName;
                encryptedData.EncryptionMethod = new EncryptionMethod("http://www.w3.org/2001/04/xmlenc#aes256-cbc");	// AES

                // Build the EncryptedKey object which is a container that shall hold the value of the symmetric 
                // (session) key encrypted by other - asymmetric algorithm. 
                EncryptedKey encryptedKey = new EncryptedKey();
                // false selects PKCS#1 v1.5, as the rsa-1_5 method URI declares. The two must
                // agree for the receiver.
                byte[] encryptedSessionKey = EncryptedXml.EncryptKey(aes.Key, rsa, false);
                encryptedKey.CipherData = new CipherData(encryptedSessionKey);
                encryptedKey.EncryptionMethod = new EncryptionMethod("http://www.w3.org/2001/04/xmlenc#rsa-1_5");	// RSA

                // Create reference in the EncryptedKey to signalize that the key can be used to decrypt
                // the xml element that has the matching id.
                DataReference dataRef = new DataReference();
                dataRef.Uri = "#" + encryptedElementName; 
                encryptedKey.AddReference(dataRef);

                // Add KeyName element to the encrypted key description so it's possible to idetify the destination
                // any of destination public keys.
                encryptedData.KeyInfo = new KeyInfo();
 
                KeyInfoName keyInfoName = new KeyInfoName();
                // RSADecrypt maps this name to the private key through AddKeyNameMapping, so both
                // sides must use the same keyName.
                keyInfoName.Value = keyName; 
                encryptedKey.KeyInfo.AddClause(keyInfoName);

                // Add the encrypted key to the EncryptedData object.
                encryptedData.KeyInfo.AddClause(new KeyInfoEncryptedKey(encryptedKey));

                // And finally, load encrypted value into the CipherValue element of the EncryptedData.
                encryptedData.CipherData.CipherValue = xmlData;

                EncryptedXml.ReplaceElement(elementToProtect, encryptedData, false);

                // Searches the whole owner document by tag name and returns the first
                // EncryptedData in document order.
                return (XmlElement)elementToProtect.OwnerDocument.GetElementsByTagName("EncryptedData")[0];
            }
        }

        public static XmlElement RSADecrypt(XmlElement protectedElement, string keyName, RSA rsa)
        {
            // Create EncryptedXml object and associate key encryption key.
            EncryptedXml eXml = new EncryptedXml(protectedElement.OwnerDocument);
            // This mapping lets DecryptEncryptedKey find the RSA key named in the KeyInfoName
            // clause.
            eXml.AddKeyNameMapping(keyName, rsa);

            // Read the key and decrypt it. Key size must match for symmetric algorithm  to decrypt the XML.
            XmlNodeList encryptedKeys = protectedElement.GetElementsByTagName("EncryptedKey");

            EncryptedKey encryptedKey = new EncryptedKey();
            // Uses only the first EncryptedKey found beneath protectedElement.
            encryptedKey.LoadXml(encryptedKeys[0] as XmlElement);
            byte[] sessionKey = eXml.DecryptEncryptedKey(encryptedKey);

            // Create the symmetric algorithm to decrypt the xml data and
            // initialize it with the session key we decrypted from  
            // the asymmetric algorithm. Decrypt the EncryptedData
            // and replace the encrypted data with the section element.
            using (SymmetricAlgorithm aes = Rijndael.Create()) 
            {
                aes.KeySize = 256;
                aes.BlockSize = 128;
                // Only the key is assigned, because DecryptData reads the IV from the front of the
                // cipher value. KeySize is set first so the 32-byte session key fits.
                aes.Key = sessionKey;

                XmlElement targetElement = protectedElement; 
 
                EncryptedData encryptedData = new EncryptedData();
                encryptedData.LoadXml(targetElement);

                byte[] xmlData = eXml.DecryptData(encryptedData, aes);

                // Parent and previous sibling are captured before ReplaceData. Afterwards
                // protectedElement is detached and can no longer locate the decrypted element.
                XmlNode parent = protectedElement.ParentNode;
                XmlNode previous = protectedElement.PreviousSibling;
                eXml.ReplaceData(protectedElement, xmlData);

                return FindReplacedElement(parent, previous);
            }

        }

        /// <summary>
        /// No key information is written, so the receiver must already hold the same TripleDES key.
        /// false encrypts the whole element.
        /// </summary>
        public static XmlElement TripleDESEncrypt(XmlElement elementToProtect, TripleDES symmetricAlgorithm)
        {
            EncryptedXml eXml = new EncryptedXml();
            byte[] xmlData = eXml.EncryptData(elementToProtect, symmetricAlgorithm, false);

            // Build the EncryptedData object that will hold the encrypted element data.
            EncryptedData encryptedData = new EncryptedData();
            encryptedData.Type = "http://www.w3.org/2001/04/xmlenc#Element";	// Element
            encryptedData.EncryptionMethod = new EncryptionMethod("http://www.w3.org/2001/04/xmlenc#tripledes-cbc");	// TripleDES

            // And finally, load encrypted value into the CipherValue element of the EncryptedData.
            encryptedData.CipherData.CipherValue = xmlData;

            EncryptedXml.ReplaceElement(elementToProtect, encryptedData, false);

            // Returns the owner document's first child cast to XmlElement, not a search for the
            // inserted EncryptedData.
            return (XmlElement)elementToProtect.OwnerDocument.FirstChild;
           
        }

        public static XmlElement TripleDESDecrypt(XmlElement protectedElement, TripleDES symmetricAlgorithm)
        {
            EncryptedData encryptedData = new EncryptedData();
            encryptedData.LoadXml(protectedElement);

            EncryptedXml eXml = new EncryptedXml();
            // symmetricAlgorithm must carry the encrypting key. The IV is taken from the cipher
            // value.
            byte[] xmlData = eXml.DecryptData(encryptedData, symmetricAlgorithm);

            XmlNode parent = protectedElement.ParentNode;
            XmlNode previous = protectedElement.PreviousSibling;
            eXml.ReplaceData(protectedElement, xmlData);

            return FindReplacedElement(parent, previous);
        }

        /// <summary>
        /// Returns the first element after previous, or the parent's first element when nothing
        /// preceded. Text, whitespace and comments are skipped, and the result is null when no
        /// element follows.
        /// </summary>
        private static XmlElement FindReplacedElement(XmlNode parent, XmlNode previous)
        {
            XmlNode node = previous == null ? parent.FirstChild : previous.NextSibling;
            while (node != null && !(node is XmlElement))
                node = node.NextSibling;
            return (XmlElement)node;
        }
    }
}
