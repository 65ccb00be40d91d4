/*
 * Holds the recipients of an outgoing mail message and turns them into one unmanaged block of
 * MapiRecipDesc records for the MAPI call. Every Add overload builds a Recipient and ends in the
 * base list. GetInteropRepresentation returns a struct that owns the unmanaged memory until it is
 * disposed, so the caller must dispose it after the native call returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace CollectSearch
{
    public class RecipientCollection : CollectionBase
    {
        public void Add(Recipient value)
        {
            List.Add(value);
        }

        // Add Overrides

        public void Add(String address)
        {
            Add(new Recipient(address));
        }

        public void Add(String address, String displayName)
        {
            Add(new Recipient(address, displayName));
        }

        public void Add(String address, MapiMailMessage.RecipientType recipientType)
        {
            Add(new Recipient(address, recipientType));
        }

        public void Add(
            String address,
            String displayName,
            MapiMailMessage.RecipientType recipientType)
        {
            Add(new Recipient(address, displayName, recipientType));
        }

        // Indexer property

        public Recipient this[int index]
        {
            get { return (Recipient)List[index]; }
        }

        // Marshals a managed collection to an unmanaged one


        internal InteropRecipientCollection GetInteropRepresentation()
        {
            return new InteropRecipientCollection(this);
        }

        // **************** Nested Class ****************
        internal struct InteropRecipientCollection : IDisposable
        {
            #region "Variable Declaration"
            private IntPtr _handle;
            private int _count;
            #endregion

            #region "Constructors"
            public InteropRecipientCollection(RecipientCollection outer)
            {

                _count = outer.Count;
                // An empty collection allocates nothing and leaves the handle zero, which Dispose
                // treats as nothing to free.
                if (_count == 0)
                {
                    _handle = IntPtr.Zero;
                    return;
                }

                int size = Marshal.SizeOf(typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc));
                // Records are laid out back to back: with 3 recipients and a record size of S
                // bytes, the block is 3S bytes and the records start at offsets 0, S and 2S.
                _handle = Marshal.AllocHGlobal(_count * size);
                long ptr = _handle.ToInt64();

                foreach (Recipient recipient in outer)
                {
                    MapiMailMessage.MAPIHelperInterop.MapiRecipDesc stru = recipient.GetInteropRepresentation();
                    // False is passed because the freshly allocated memory holds no earlier
                    // structure whose fields would need freeing.
                    Marshal.StructureToPtr(stru, (IntPtr)ptr, false);
                    ptr += size;
                }
            }
            #endregion

            public IntPtr Handle
            {
                get { return _handle; }
            }

            #region IDisposable Members

            public void Dispose()
            {
                if (_handle != IntPtr.Zero)
                {
                    Type type = typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc);
                    int size = Marshal.SizeOf(type);
                    long ptr = _handle.ToInt64();
                    for (int i = 0; i < _count; i++)
                    {
                        // DestroyStructure releases the memory the marshaller allocated for each
                        // record's fields before the block itself is freed, so _count must still
                        // equal the number of records written.
                        Marshal.DestroyStructure((IntPtr)ptr, type);
                        ptr += size;
                    }

                    Marshal.FreeHGlobal(_handle);
                    // Zeroing the handle and count makes a second Dispose do nothing.
                    _handle = IntPtr.Zero;
                    _count = 0;
                }
            }

            #endregion
        }
    }
}
