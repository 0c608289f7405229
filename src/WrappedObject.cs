/*
 * Wraps arbitrary objects so a TypeConverter can show their public instance properties, public
 * instance fields and array elements as expandable descriptors. Wrap returns null, enums,
 * primitives and objects whose type's full name starts with "System." unchanged, and puts anything
 * else in a WrappedObject; WrapType makes a similar choice for declared types. The converter
 * builds descriptors from the target's runtime type: one read-only descriptor per element for
 * arrays, otherwise a cached list of properties and fields. Each descriptor's GetValue reads from
 * the wrapped target and passes the result through Wrap again, so nested objects expand the same
 * way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace LiveSupport
{
    [TypeConverter(typeof(WrappedObjectWithFieldsConverter))]
    class WrappedObject
    {
        object _target;
        /// <summary>
        /// Caches the display text on the first ToString call, so later changes to the target do
        /// not change what is shown.
        /// </summary>
        string _tostr;
        public WrappedObject(object target)
        {
            _target = target;
        }
        
        public object Target
        {
            get
            {
                return _target;
            }
        }

        public override string ToString()
        {
            if(_tostr == null)
            {
                string s = _target.ToString();
                // The default Object.ToString returns the type's full name, so for a type Foo.Bar
                // text starting "Foo.Bar" is replaced with an empty string. For an array of three
                // elements the text becomes "(3)" instead.
                if(s.StartsWith(_target.GetType().FullName))
                {
                    s = "";
                    Array a = _target as Array;
                    if(a != null)
                    {
                        s = "(" + a.Length + ")";
                    }
                }
                _tostr = s;
            }
            return _tostr;
        }

        /// <summary>
        /// Enums and types in the System namespace keep their declared type, and every other type
        /// is reported as WrappedObject so that type's converter is used for it.
        /// </summary>
        public static Type WrapType(Type type)
        {
            if(type.IsEnum)
            {
                return type;
            }
            if(type.FullName.StartsWith("System."))
            {
                return type;
            }
            return typeof(WrappedObject);
        }
        
        /// <summary>
        /// Mirrors WrapType on values; the primitive check returns primitives before the "System."
        /// name test is reached.
        /// </summary>
        public static object Wrap(object obj)
        {
            if(obj == null)
            {
                return null;
            }
            if(obj is Enum)
            {
                return obj;
            }
            if(obj.GetType().IsPrimitive)
            {
                return obj;
            }
            if(obj.GetType().FullName.StartsWith("System."))
            {
                return obj;
            }
            return new WrappedObject(obj);
        }
    }

    class WrappedObjectWithFieldsConverter : TypeConverter
    {
        /// <summary>
        /// Keyed by the target's runtime type. Entries hold only reflection metadata, not an
        /// instance, so they can be reused for every object of that type.
        /// </summary>
        static Dictionary<Type, PropertyDescriptor[]> _cache = new Dictionary<Type,PropertyDescriptor[]>();

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            WrappedObject wo = (WrappedObject)value;
            object target = wo.Target;
            Type type = target.GetType();
            // Arrays skip the cache because their length varies per instance; a two-element array
            // yields descriptors named "[0]" and "[1]".
            if(target is Array)
            {
                Array arr = (Array)target;
                PropertyDescriptor[] itemdescs = new PropertyDescriptor[arr.Length];

                for(int i = 0; i < arr.Length; i++)
                {
                    itemdescs[i] = new WrappedObjectArrayItemDesc(type, i);
                }
                return new PropertyDescriptorCollection(itemdescs);
            }
            else
            {
                return new PropertyDescriptorCollection(GetDescriptors(type));
            }
        }

        static PropertyDescriptor[] GetDescriptors(Type type)
        {
            PropertyDescriptor[] descs;
            if (_cache.TryGetValue(type, out descs))
                return descs;

            List<PropertyDescriptor> lst = new List<PropertyDescriptor>();
            foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are left out because they cannot be read without index arguments.
                if (prop.GetIndexParameters().Length == 0)
                {
                    lst.Add(new WrappedObjectPropertyDesc(prop));
                }
            }

            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                lst.Add(new WrappedObjectFieldDesc(field));
            }

            descs = lst.ToArray();
            // Only reached after a TryGetValue miss, so each type is added once.
            _cache.Add(type, descs);
            
            return descs;
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    class WrappedObjectArrayItemDesc : WrappedObjectDescBase
    {
        Type _arrtype;
        int _index;

        /// <summary>
        /// The display name is the bracketed index, for example "[2]".
        /// </summary>
        public WrappedObjectArrayItemDesc(Type arrtype, int index) : base("[" + index + "]")
        {
            _arrtype = arrtype;
            _index = index;
        }

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public override Type PropertyType
        {
            get
            {
                // The element type comes from the array's runtime type stored by the converter,
                // for example Foo for Foo[].
                return WrappedObject.WrapType(_arrtype.GetElementType());
            }
        }

        public override object GetValue(object component)
        {
            WrappedObject wo = (WrappedObject)component;
            Array arr = (Array)wo.Target;
            return WrappedObject.Wrap(arr.GetValue(_index));
        }

        public override void SetValue(object component, object value)
        {
        }
    }

    class WrappedObjectPropertyDesc : WrappedObjectDescBase
    {
        PropertyInfo _info;

        public WrappedObjectPropertyDesc(PropertyInfo info) : base(info.Name)
        {
            _info = info;
        }

        public override bool IsReadOnly
        {
            get
            {
                // A property without a setter is shown as read-only.
                return !_info.CanWrite;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return WrappedObject.WrapType(_info.PropertyType);
            }
        }

        public override object GetValue(object component)
        {
            WrappedObject wo = (WrappedObject)component;
            // A null index argument works here because the converter excludes indexed properties.
            return WrappedObject.Wrap(_info.GetValue(wo.Target, null));
        }

        public override void SetValue(object component, object value)
        {
            WrappedObject wo = (WrappedObject)component;
            _info.SetValue(wo.Target, value, null);
        }
    }

    class WrappedObjectFieldDesc : WrappedObjectDescBase
    {
        FieldInfo _info;
        public WrappedObjectFieldDesc(FieldInfo info) : base(info.Name)
        {
            _info = info;
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return WrappedObject.WrapType(_info.FieldType);
            }
        }

        public override object GetValue(object component)
        {
            WrappedObject wo = (WrappedObject)component;
            // The raw field value is wrapped again so nested custom objects stay expandable.
            return WrappedObject.Wrap(_info.GetValue(wo.Target));
        }

        public override void SetValue(object component, object value)
        {
            WrappedObject wo = (WrappedObject)component;
            _info.SetValue(wo.Target, value);
        }
    }
}
