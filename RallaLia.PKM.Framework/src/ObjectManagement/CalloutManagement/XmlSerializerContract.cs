/*
 * Connects XmlSerializer to the callout writer for the Callouts type. XmlSerializer1 makes each
 * serializer derived from it create an XmlSerializationWriterCallouts, and CalloutsSerializer
 * depends on that when it casts its writer. XmlSerializerContract reports Callouts as the only
 * type it can serialize and hands out a new CalloutsSerializer for it. It also keeps three lazily
 * built tables that all use the same mapping key.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement {
    using System.Xml.Serialization;
    using System;
    using System.Collections;
    using System.Xml;
    
    
    public abstract class XmlSerializer1 : System.Xml.Serialization.XmlSerializer {
        
        /// <summary>
        /// CalloutsSerializer.Serialize casts the writer it receives to
        /// XmlSerializationWriterCallouts, so this override has to keep returning that type.
        /// </summary>
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new XmlSerializationWriterCallouts();
        }
    }
    
    public class XmlSerializerContract : System.Xml.Serialization.XmlSerializerImplementation {
        
        private System.Collections.Hashtable readMethods;
        
        private System.Collections.Hashtable writeMethods;
        
        private System.Collections.Hashtable typedSerializers;

        /// <summary>
        /// Each read creates a new writer, so no writer state carries over from one call to the
        /// next.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializationWriter Writer {
            get {
                return new XmlSerializationWriterCallouts();
            }
        }

        /// <summary>
        /// The table is built in a local variable on first access and stored only if the field is
        /// still null. Its key is the same string used by WriteMethods and TypedSerializers.
        /// </summary>
        public override System.Collections.Hashtable ReadMethods {
            get {
                if ((readMethods == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    _tmp["RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Callouts:urn:rallalia:pkm:callouts::True:"] = "Read13_Callouts";
                    if ((readMethods == null)) {
                        readMethods = _tmp;
                    }
                }
                return readMethods;
            }
        }

        public override System.Collections.Hashtable WriteMethods {
            get {
                if ((writeMethods == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    // The value is the name of the writer's public entry method, Write13_Callouts.
                    _tmp["RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Callouts:urn:rallalia:pkm:callouts::True:"] = "Write13_Callouts";
                    if ((writeMethods == null)) {
                        writeMethods = _tmp;
                    }
                }
                return writeMethods;
            }
        }
		
        public override System.Collections.Hashtable TypedSerializers {
            get {
                if ((typedSerializers == null)) {
                    System.Collections.Hashtable _tmp = new System.Collections.Hashtable();
                    // Add is safe from duplicates here because it runs on a freshly created table
                    // holding only this one key.
                    _tmp.Add("RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Callouts:urn:rallalia:pkm:callouts::True:", new CalloutsSerializer());
                    if ((typedSerializers == null)) {
                        typedSerializers = _tmp;
                    }
                }
                return typedSerializers;
            }
        }

        public override System.Boolean CanSerialize(System.Type type) {
            if ((type == typeof(RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Callouts))) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns a new CalloutsSerializer for Callouts and null for any other type, matching
        /// CanSerialize.
        /// </summary>
        public override System.Xml.Serialization.XmlSerializer GetSerializer(System.Type type) {
            if ((type == typeof(RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Callouts))) {
                return new CalloutsSerializer();
            }
            return null;
        }
    }
}
