/*
 * Holds descriptive metadata for one animation: identifier, name, author, description, order,
 * length, loading preference, hidden and saved-audio flags, plus named segments keyed by time
 * position. Each public setter acts only when the value actually changes, then marks the object
 * dirty; renaming also raises an event on the event hub found through the stored key.
 * Serialization packs the fields into one byte array under a single entry, and the protected
 * constructor reads them back in the same order. It then recovers the hub key from the streaming
 * context. Copying takes every field except the dirty flag, without raising events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;

using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
    [Serializable]
    public class KeyFrameDictionaryMetadata : ISerializable
    {
        private static readonly String NullEventHubError = "Event hub is null.";
        private static readonly String InvalidAnimationName = "Invalid name for an animation.";

        /// <summary>
        /// Each new instance gets a fresh GUID string; copying or deserialization overwrites it
        /// with the source's identifier.
        /// </summary>
        protected String m_ID = Guid.NewGuid().ToString();
        protected String m_Name = String.Empty;
        protected String m_AuthorName = String.Empty;
        protected string m_Description = String.Empty;
        protected int m_Order;
        protected TimeSpan m_Length = new TimeSpan();
        protected AnimationLoadingOption m_LoadingPreference = AnimationLoadingOption.OnDemand;
        protected Boolean m_IsAnimationHidden;
        protected Boolean m_HasSavedAudio = false;

        /// <summary>
        /// Maps a time position to a segment name, kept ordered by time. Copy and deserialization
        /// replace it with a SortedList, which is also ordered by key.
        /// </summary>
        protected IDictionary<TimeSpan, String> m_Segments =
            new SortedDictionary<TimeSpan, string>();

        private static readonly String MetadataKey = "Metadata";
        
        /// <summary>
        /// Looks up the EventHub in EventHubController. It is not written by GetObjectData but is
        /// restored from the streaming context on deserialization.
        /// </summary>
        private object m_EventHubKey;
        private Boolean m_IsDirty = false;

        [Browsable(false)]
        public String ID
        {
            get { return this.m_ID; }
            set { this.m_ID = value; }
        }

        public String Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                // Assigning the current value does nothing, so no event fires and the dirty flag
                // stays as it was. Because the field starts as String.Empty, assigning null always
                // reaches the precondition and is rejected.
                if (this.m_Name != value)
                {
                    Precondition.Check(value != null, InvalidAnimationName);
                    String oldValue = this.m_Name;
                    this.m_Name = value;
                    // The field is updated before the event, so handlers reading Name from the
                    // sender already see the new value. The arguments still carry the old name,
                    // new name and ID.
                    EventHub eventHub = EventHubController.Instance[this.m_EventHubKey];
                    AnimationRenamed.Arguments.Values eventValues = new AnimationRenamed.Arguments.Values(oldValue, this.m_Name, this.m_ID);
                    AnimationRenamed.Arguments eventArguments = new AnimationRenamed.Arguments(eventValues);
                    eventHub.Events[typeof(AnimationRenamed)].Invoke(this, eventArguments);
                    // The dirty flag is set only after the event has been invoked.
                    this.IsDirty = true;
                }
            }
        }

        public String Author
        {
            get { return this.m_AuthorName; }
            set
            {
                if (this.m_AuthorName != value)
                {
                    this.m_AuthorName = value;
                    this.IsDirty = true;
                }
            }
        }

        public String Description
        {
            get { return this.m_Description; }
            set
            {
                if (this.m_Description != value)
                {
                    this.m_Description = value;
                    this.IsDirty = true;
                }
            }
        }

        public int Order
        {
            get { return this.m_Order; }
            set
            {
                if (this.m_Order != value)
                {
                    // The check runs only on a real change. Zero is accepted and negatives are
                    // rejected.
                    Precondition.ArgumentRange(value >= 0, "animation order");
                    this.m_Order = value;
                    this.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Read-only: only copying or deserialization can set the length.
        /// </summary>
        public TimeSpan Length
        {
            get { return this.m_Length; }
        }

        public AnimationLoadingOption LoadingPreference
        {
            get { return this.m_LoadingPreference; }
            set
            {
                if (this.m_LoadingPreference != value)
                {
                    this.m_LoadingPreference = value;
                    this.IsDirty = true;
                }
            }
        }

        public Boolean IsHidden
        {
            get { return this.m_IsAnimationHidden; }
            set
            {
                if (this.m_IsAnimationHidden != value)
                {
                    this.m_IsAnimationHidden = value;
                    this.IsDirty = true;
                }
            }
        }

        internal Boolean HasSavedAudio
        {
            get { return this.m_HasSavedAudio; }
        }

        public object EventHubKey
        {
            get { return this.m_EventHubKey; }
        }

        /// <summary>
        /// The public setter lets callers clear the flag, for example after saving. Setters here
        /// only ever set it to true.
        /// </summary>
        public Boolean IsDirty
        {
            get { return this.m_IsDirty; }
            set { this.m_IsDirty = value; }
        }

        /// <summary>
        /// Returns the live collection, so segments added or removed through it do not set IsDirty.
        /// </summary>
        public virtual IDictionary<TimeSpan, String> Segments
        {
            get { return this.m_Segments; }
        }

        /// <summary>
        /// All other fields keep their initial values, including a fresh ID.
        /// </summary>
        public KeyFrameDictionaryMetadata(object eventHubKey)
        {
            this.m_EventHubKey = eventHubKey;
        }

        public KeyFrameDictionaryMetadata(KeyFrameDictionaryMetadata source)
        {
            Precondition.ArgumentNotNull(source, "source");
            CopyMetadataFrom(source);
        }

        public void CopyMetadataFrom(KeyFrameDictionaryMetadata source)
        {
            Precondition.ArgumentNotNull(source, "source");
            this.m_EventHubKey = source.EventHubKey;
            this.m_ID = source.ID;
            this.m_AuthorName = source.Author;
            this.m_Name = source.Name;
            this.m_Description = source.Description;
            this.m_Order = source.Order;
            this.m_Length = source.Length;
            this.m_LoadingPreference = source.LoadingPreference;
            this.m_IsAnimationHidden = source.IsHidden;
            this.m_HasSavedAudio = source.HasSavedAudio;
            // Builds a separate sorted collection, so later segment edits on either object do not
            // affect the other.
            this.m_Segments = new SortedList<TimeSpan, string>(source.m_Segments);
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Disposing the writer also disposes the MemoryStream, so ToArray must run inside this
            // block.
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                writer.Write(this.m_ID);
                writer.Write(this.m_AuthorName);
                writer.Write(this.m_Name);
                writer.Write(this.m_Description);
                writer.Write(this.m_Order);
                // The length is stored as its tick count (Int64) and the enum as its Int32 value.
                // The read side converts both back in the same order.
                writer.Write(this.m_Length.Ticks);
                writer.Write((int)this.m_LoadingPreference);
                writer.Write(this.m_IsAnimationHidden);
                writer.Write(this.m_HasSavedAudio);
                // Segments come last, after HasSavedAudio. The reader depends on this when it
                // checks for remaining bytes.
                WriteSegments(writer);
                writer.Flush();
                // ToArray copies the stream's whole contents regardless of position. The entire
                // payload becomes one byte array under MetadataKey.
                info.AddValue(MetadataKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(byte[]));
            }
        }

        private void WriteSegments(BinaryWriter writer)
        {
            Precondition.ObjectNotNull(this.m_Segments, "m_Segments");
            // Write the count of segments, following what the read does.
            writer.Write(this.m_Segments.Count);
            foreach(var segmentPair in this.m_Segments)
            {
                // Write the segment position in ticks.
                writer.Write(segmentPair.Key.Ticks);
                // BinaryWriter.Write(string) cannot write null, so names are checked first.
                Invariant.ObjectNotNull(segmentPair.Value, "Segment name may not be null");
                // Write the segment name.
                writer.Write(segmentPair.Value);
            }
        }

        protected KeyFrameDictionaryMetadata(SerializationInfo info, StreamingContext context)
        {
            // Fields must be read in exactly the order GetObjectData writes them, or every later
            // value is misread.
            byte[] content = info.GetValue(MetadataKey, typeof(byte[])) as byte[];
            using (BinaryReader reader = new BinaryReader(new MemoryStream(content)))
            {
                this.m_ID = reader.ReadString();
                this.m_AuthorName = reader.ReadString();
                this.m_Name = reader.ReadString();
                this.m_Description = reader.ReadString();
                this.m_Order = reader.ReadInt32();
                this.m_Length = new TimeSpan(reader.ReadInt64());
                this.m_LoadingPreference = (AnimationLoadingOption)reader.ReadInt32();
                this.m_IsAnimationHidden = reader.ReadBoolean();
                this.m_HasSavedAudio = reader.ReadBoolean();
                // Starts empty, so a payload without a segment block yields no segments instead of
                // a null collection.
                this.m_Segments = new SortedList<TimeSpan, string>();
                // Example: if the stream ends right after the HasSavedAudio byte, Position equals
                // Length and the segment block is skipped. Otherwise a count follows, then that
                // many pairs of Int64 ticks and a string.
                if(reader.BaseStream.Length > reader.BaseStream.Position)
                {
                    int count = reader.ReadInt32();
                    for(int i = 0; i < count; i++)
                    {
                        var tickCount = new TimeSpan(reader.ReadInt64());
                        var name = reader.ReadString();
                        // Add throws if two segments share the same time position.
                        this.m_Segments.Add(tickCount, name);
                    }
                }
            }
            // The streaming context must carry an AnimationDataContext. Its inner Context supplies
            // the event hub key, and without it the invariant fails.
            AnimationDataContext animationContext = (context.Context as AnimationDataContext);
            Invariant.ObjectNotNull(animationContext, "animationContext");
            this.m_EventHubKey = animationContext.Context.EventHubKey;
        }
    }
}
