using System;
using System.ComponentModel;

namespace LiveSupport
{
    /// <summary>
    /// The common part of the descriptors WrappedObject hands to a PropertyGrid: a row named
    /// after the member, read from a WrappedObject, never reset or serialized.
    /// </summary>
    abstract class WrappedObjectDescBase : PropertyDescriptor
    {
        protected WrappedObjectDescBase(string name)
            : base(name, new Attribute[0])
        {
        }

        public override Type ComponentType
        {
            get { return typeof(WrappedObject); }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
            // CanResetValue is always false, so the grid never offers a reset.
            throw new NotSupportedException();
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
