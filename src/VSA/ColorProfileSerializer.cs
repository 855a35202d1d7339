/*
 * Saves a ColorProfile to a file with BinaryFormatter and loads it back. On load, a nested binder
 * only lets the types of the profile's own fields through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace VSA;

internal class ColorProfileSerializer
{
    public ColorProfileSerializer() { }

    public void SerializeObject(string filename, ColorProfile ccd)
    {
        // FileMode.Create replaces an existing file with the same name.
        Stream stream = File.Open(filename, FileMode.Create);
        var bFormatter = new BinaryFormatter();
        bFormatter.Serialize(stream, ccd);
        stream.Close();
    }

    public ColorProfile DeSerializeObject(string filename)
    {
        // The file is closed even when the profile cannot be read.
        using (Stream stream = File.Open(filename, FileMode.Open))
        {
            var bFormatter = new BinaryFormatter();
            // The binder is asked for every type named in the stream, and an unlisted type makes
            // Deserialize throw.
            bFormatter.Binder = new ColorProfileBinder();
            var ccd = (ColorProfile)bFormatter.Deserialize(stream);
            stream.Close();
            return ccd;
        }
    }

    private sealed class ColorProfileBinder : SerializationBinder
    {
        /// <summary>
        /// Besides the field types, this set holds the KeyValuePair types and the comparer type
        /// that Dictionary instances write when they are serialized.
        /// </summary>
        private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
        {
            typeof(ColorProfile),
            typeof(Dictionary<int, List<double>>),
            typeof(Dictionary<int, double>),
            typeof(List<double>),
            typeof(double[,]),
            typeof(double[]),
            typeof(KeyValuePair<int, List<double>>),
            typeof(KeyValuePair<int, List<double>>[]),
            typeof(KeyValuePair<int, double>),
            typeof(KeyValuePair<int, double>[]),
            EqualityComparer<int>.Default.GetType()
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // ColorProfile is matched by its full name alone, so the assembly name in the stream
            // is not checked for it.
            if (typeName == typeof(ColorProfile).FullName)
                return typeof(ColorProfile);

            // Passing false yields null for a name that cannot be resolved, so such a name reaches
            // the exception below instead of failing here.
            var type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type != null && AllowedTypes.Contains(type))
                return type;

            throw new SerializationException("Unexpected type in color profile: " + typeName);
        }
    }
}
