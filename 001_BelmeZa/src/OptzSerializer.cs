/*
 * Turns values into a compact binary stream and back, choosing each value's layout from its
 * declared type by reflection. The generic front classes only fix the types and hand off to
 * OptzSerializerCore, whose Write and Read recurse through fields, collection items and dictionary
 * pairs with matching branches in matching order. The stream names no field or type, so reading
 * must use the same types, in the same order, as writing, and adding, removing or reordering
 * serialized fields changes the layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace OptimizedSerialization
{
    /// <summary>
    /// A class that writes and reads itself; the serializers use it in place of its fields.
    /// </summary>
    public interface IOptzSerializable
    {
        /// <summary>
        /// Write and Read must consume the same bytes in the same order; Read is called on a fresh
        /// instance made by the parameterless constructor, public or not, and fills it in place.
        /// </summary>
        void Write(BinaryWriter aWriter);
        void Read(BinaryReader aReader);
    }

    /// <summary>
    /// Writes and reads one value of type T in a small binary form: primitives as BinaryWriter writes
    /// them, enums as a long, strings, arrays, lists and dictionaries behind a null mark or a count
    /// (-1 for null), an IOptzSerializable through its own methods, any other class or struct as its
    /// instance fields in declaration order (base class first; [NonSerialized], delegate and Unity
    /// object fields are left out).
    /// </summary>
    public static class OptzSerializer<T>
    {
        public static void Write(BinaryWriter aWriter, T aValue)
        {
            // The declared T, not the runtime type of aValue, picks the layout, so a value held as
            // a base type writes only the base type's fields.
            OptzSerializerCore.Write(aWriter, typeof(T), aValue);
        }

        public static void Read(BinaryReader aReader, out T aValue)
        {
            aValue = (T)OptzSerializerCore.Read(aReader, typeof(T));
        }

        // The framework's own callers read with ref, the game's with out; both forms are kept.
        public static void Read<TValue>(BinaryReader aReader, ref TValue aValue)
        {
            // Reads the value as T, then casts it to TValue, so TValue must be a type that the
            // boxed T casts to directly.
            aValue = (TValue)OptzSerializerCore.Read(aReader, typeof(T));
        }
    }

    /// <summary>
    /// A list of TItem: a count, then the items. Read makes a new list.
    /// </summary>
    public static class OptzSerializer<TList, TItem> where TList : IList<TItem>, new()
    {
        public static void Write(BinaryWriter aWriter, TList aList)
        {
            // A top-level list gets no bool null mark, unlike a list inside a class; a null list
            // writes just -1, and a List of int {3, 5} writes 2, 3, 5 as ints.
            OptzSerializerCore.WriteCollection(aWriter, aList, typeof(TItem));
        }

        public static void Read(BinaryReader aReader, ref TList aList)
        {
            // A null value type makes ReadCollection add items through the non-generic IList, so
            // TList must implement it, as List does.
            aList = (TList)OptzSerializerCore.ReadCollection(aReader, typeof(TList), typeof(TItem), null);
        }
    }

    /// <summary>
    /// A dictionary whose values are classes: a count, then each key and value. Read makes a new dictionary.
    /// </summary>
    public static class OptzSerializerClassValue<TDict, TKey, TValue> where TDict : IDictionary<TKey, TValue>, new() where TValue : class
    {
        public static void Write(BinaryWriter aWriter, TDict aDictionary)
        {
            OptzSerializerCore.WriteCollection(aWriter, aDictionary, typeof(TKey), typeof(TValue));
        }

        public static void Read(BinaryReader aReader, ref TDict aDictionary)
        {
            // Pairs go back in through the non-generic IDictionary indexer, so TDict must
            // implement it; a repeated key keeps the last value read.
            aDictionary = (TDict)OptzSerializerCore.ReadCollection(aReader, typeof(TDict), typeof(TKey), typeof(TValue));
        }
    }

    /// <summary>
    /// A dictionary whose keys are classes, written like OptzSerializerClassValue.
    /// </summary>
    public static class OptzSerializerClassKey<TDict, TKey, TValue> where TDict : IDictionary<TKey, TValue>, new() where TKey : class
    {
        public static void Write(BinaryWriter aWriter, TDict aDictionary)
        {
            OptzSerializerCore.WriteCollection(aWriter, aDictionary, typeof(TKey), typeof(TValue));
        }

        public static void Read(BinaryReader aReader, ref TDict aDictionary)
        {
            aDictionary = (TDict)OptzSerializerCore.ReadCollection(aReader, typeof(TDict), typeof(TKey), typeof(TValue));
        }
    }

    internal static class OptzSerializerCore
    {
        public static void Write(BinaryWriter aWriter, Type aType, object aValue)
        {
            if (aType.IsEnum)
            {
                // Enums are widened to a long whatever their underlying type, costing eight bytes,
                // and come back through Enum.ToObject.
                aWriter.Write(Convert.ToInt64(aValue));
                return;
            }
            // Type codes not listed here, such as String or Object, fall through to the reference
            // and composite cases below.
            switch (Type.GetTypeCode(aType))
            {
                case TypeCode.Boolean: aWriter.Write((bool)aValue); return;
                case TypeCode.Byte: aWriter.Write((byte)aValue); return;
                case TypeCode.Int16: aWriter.Write((short)aValue); return;
                case TypeCode.Int32: aWriter.Write((int)aValue); return;
                case TypeCode.Int64: aWriter.Write((long)aValue); return;
                case TypeCode.Single: aWriter.Write((float)aValue); return;
                case TypeCode.Double: aWriter.Write((double)aValue); return;
                case TypeCode.Char: aWriter.Write((char)aValue); return;
            }
            // Every reference type, strings, arrays and lists included, gets a leading bool so
            // null can be told apart; structs get none.
            if (!aType.IsValueType)
            {
                aWriter.Write(aValue != null);
                if (aValue == null)
                {
                    return;
                }
            }
            // The order of these tests matters: string is itself IEnumerable and must be caught
            // first, and a class that is both IOptzSerializable and IEnumerable uses its own
            // methods.
            if (aType == typeof(string))
            {
                aWriter.Write((string)aValue);
            }
            else if (aValue is IOptzSerializable)
            {
                ((IOptzSerializable)aValue).Write(aWriter);
            }
            else if (aValue is IEnumerable)
            {
                // Arrays use their element type; for a dictionary the second generic argument is
                // the value type, which switches WriteCollection into key and value mode.
                Type[] lArguments = aType.IsArray ? new[] { aType.GetElementType() } : aType.GetGenericArguments();
                WriteCollection(aWriter, (IEnumerable)aValue, lArguments[0], lArguments.Length > 1 ? lArguments[1] : null);
            }
            else
            {
                // A struct or class with no form of its own is written as its fields, base class
                // first, each by its declared type, recursively.
                foreach (FieldInfo lField in Fields(aType))
                {
                    Write(aWriter, lField.FieldType, lField.GetValue(aValue));
                }
            }
        }

        public static object Read(BinaryReader aReader, Type aType)
        {
            if (aType.IsEnum)
            {
                return Enum.ToObject(aType, aReader.ReadInt64());
            }
            switch (Type.GetTypeCode(aType))
            {
                case TypeCode.Boolean: return aReader.ReadBoolean();
                case TypeCode.Byte: return aReader.ReadByte();
                case TypeCode.Int16: return aReader.ReadInt16();
                case TypeCode.Int32: return aReader.ReadInt32();
                case TypeCode.Int64: return aReader.ReadInt64();
                case TypeCode.Single: return aReader.ReadSingle();
                case TypeCode.Double: return aReader.ReadDouble();
                case TypeCode.Char: return aReader.ReadChar();
            }
            // The null mark is read only for reference types, mirroring Write, so both sides agree
            // on it field by field.
            if (!aType.IsValueType && !aReader.ReadBoolean())
            {
                return null;
            }
            if (aType == typeof(string))
            {
                return aReader.ReadString();
            }
            if (typeof(IOptzSerializable).IsAssignableFrom(aType))
            {
                // Passing true allows a private parameterless constructor; without one this
                // throws.
                IOptzSerializable lSerializable = (IOptzSerializable)Activator.CreateInstance(aType, true);
                lSerializable.Read(aReader);
                return lSerializable;
            }
            if (typeof(IEnumerable).IsAssignableFrom(aType))
            {
                Type[] lArguments = aType.IsArray ? new[] { aType.GetElementType() } : aType.GetGenericArguments();
                return ReadCollection(aReader, aType, lArguments[0], lArguments.Length > 1 ? lArguments[1] : null);
            }
            // For a struct this is a boxed default value; SetValue changes that box, and the box
            // is what is returned.
            object lValue = Activator.CreateInstance(aType, true);
            foreach (FieldInfo lField in Fields(aType))
            {
                lField.SetValue(lValue, Read(aReader, lField.FieldType));
            }
            return lValue;
        }

        /// <summary>
        /// A count (-1 for null), then each item, or each key and value when aValueType is given.
        /// </summary>
        public static void WriteCollection(BinaryWriter aWriter, IEnumerable aCollection, Type aItemType, Type aValueType = null)
        {
            if (aCollection == null)
            {
                aWriter.Write(-1);
                return;
            }
            // Items are buffered first because the count must precede them and an IEnumerable does
            // not give its count up front.
            List<object> lItems = new List<object>();
            foreach (object lItem in aCollection)
            {
                lItems.Add(lItem);
            }
            aWriter.Write(lItems.Count);
            foreach (object lItem in lItems)
            {
                if (aValueType == null)
                {
                    Write(aWriter, aItemType, lItem);
                }
                else
                {
                    // The items here are KeyValuePair structs whose key and value types are known
                    // only at run time, so Key and Value are read by reflection.
                    Type lPairType = lItem.GetType();
                    Write(aWriter, aItemType, lPairType.GetProperty("Key").GetValue(lItem));
                    Write(aWriter, aValueType, lPairType.GetProperty("Value").GetValue(lItem));
                }
            }
        }

        public static object ReadCollection(BinaryReader aReader, Type aType, Type aItemType, Type aValueType)
        {
            int lCount = aReader.ReadInt32();
            // -1 is the null written by WriteCollection; any negative count reads as null.
            if (lCount < 0)
            {
                return null;
            }
            if (aType.IsArray)
            {
                Array lArray = Array.CreateInstance(aItemType, lCount);
                for (int i = 0; i < lCount; ++i)
                {
                    lArray.SetValue(Read(aReader, aItemType), i);
                }
                return lArray;
            }
            // This needs a public parameterless constructor, unlike the CreateInstance used for
            // single objects.
            object lCollection = Activator.CreateInstance(aType);
            for (int i = 0; i < lCount; ++i)
            {
                if (aValueType == null)
                {
                    ((IList)lCollection).Add(Read(aReader, aItemType));
                }
                else
                {
                    object lKey = Read(aReader, aItemType);
                    ((IDictionary)lCollection)[lKey] = Read(aReader, aValueType);
                }
            }
            return lCollection;
        }

        private static List<FieldInfo> Fields(Type aType)
        {
            List<FieldInfo> lFields = new List<FieldInfo>();
            // Walks from the type up to, not including, object; each level's fields go in front,
            // so for B deriving from A, A's fields come before B's.
            for (Type lType = aType; lType != null && lType != typeof(object); lType = lType.BaseType)
            {
                List<FieldInfo> lDeclared = new List<FieldInfo>();
                foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Fields skipped here are neither written nor read; after a read they keep
                    // whatever the constructor gave them.
                    if (!lField.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(lField.FieldType) && !typeof(UnityEngine.Object).IsAssignableFrom(lField.FieldType))
                    {
                        lDeclared.Add(lField);
                    }
                }
                lFields.InsertRange(0, lDeclared);
            }
            return lFields;
        }
    }
}
