/*
 * Describes Zenject container bindings in an XML product file and applies them.
 * ProductConfiguration loads or saves a product document whose bindings array holds any of four
 * definition classes, chosen by element name. Each definition resolves its type names with
 * Type.GetType and registers a single shared instance in a DiContainer through its Bind override.
 * The prefab variants create that instance from a Resources prefab path instead of constructing
 * it.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using Zenject;

using TellaDor.Exceptions;
using System.IO;

namespace TellaDor.Configuration
{
    [XmlRoot("product")]
    public class ProductConfiguration
    {
        /// <summary>
        /// Each XmlArrayItem maps an element named after one of the four classes to that type, so
        /// the array can hold the subclasses. A definition class not listed here cannot appear in
        /// the file.
        /// </summary>
        [XmlArrayItem(Type = typeof(InterfaceToSingleBindingDefinition))]
        [XmlArrayItem(Type = typeof(InterfaceToSinglePrefabBindingDefinition))]
        [XmlArrayItem(Type = typeof(ToSingleBindingDefinition))]
        [XmlArrayItem(Type = typeof(ToSinglePrefabBindingDefinition))]
        public ToSingleBindingDefinition[] bindings;

        public ProductConfiguration() { }

        /// <summary>
        /// FileMode.Open makes a missing path throw. XmlResolver is null, so external references in
        /// the document are not resolved.
        /// </summary>
        public static ProductConfiguration Load(string path)
        {
            FileStream fs = new FileStream(path, FileMode.Open);
            XmlSerializer ser = new XmlSerializer(typeof(ProductConfiguration));
            ProductConfiguration configObject = (ProductConfiguration)ser.Deserialize(XmlReader.Create(fs, new XmlReaderSettings { XmlResolver = null }));
            fs.Close();
            return configObject;
        }
        /// <summary>
        /// StreamWriter overwrites any existing file at this path.
        /// </summary>
        public static void Save(string path, ProductConfiguration product)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ProductConfiguration));
            TextWriter textWriter = new StreamWriter(path);
            ser.Serialize(textWriter, product);
            textWriter.Flush();
            textWriter.Close();
        }
    }
    public class ToSingleBindingDefinition : IBindingDefinition
    {
        [XmlAttribute] public string identifier;
        [XmlAttribute] public string implementationType;
        [XmlAttribute] public bool resolve;

        public ToSingleBindingDefinition()
        {
        }

        /// <summary>
        /// Binds the implementation type to itself as one shared instance, under identifier when
        /// one is given. Type.GetType returns null for a name it cannot resolve, so types outside
        /// the calling assembly need an assembly-qualified name.
        /// </summary>
        public virtual void Bind(DiContainer container)
        {
            if (string.IsNullOrEmpty(identifier))
                container.Bind(new Type[] { Type.GetType(implementationType) }).AsSingle();
            else
                container.Bind(new Type[] { Type.GetType(implementationType) }).WithId(identifier).AsSingle();
         
        }
    }
    public class ToSinglePrefabBindingDefinition : ToSingleBindingDefinition
    {
        [XmlAttribute] public string prefab;

        public ToSinglePrefabBindingDefinition()
        {
        }

        /// <summary>
        /// Same as the base binding, except that the single instance comes from the prefab at the
        /// Resources path held in prefab.
        /// </summary>
        public override void Bind(DiContainer container)
        {
            Type implementation = Type.GetType(implementationType);
            if (string.IsNullOrEmpty(identifier))
                container.Bind(new Type[] { Type.GetType(implementationType) }).FromPrefabResource(prefab).AsSingle();
            else
                container.Bind(new Type[] { Type.GetType(implementationType) }).WithId(identifier).FromPrefabResource(prefab).AsSingle();
        }
    }
    public class InterfaceToSingleBindingDefinition : ToSingleBindingDefinition
    {
        [XmlAttribute] public string interfaceType;

        public InterfaceToSingleBindingDefinition()
        {
        }

        /// <summary>
        /// Binds the interface type so that resolving it yields one shared instance of the
        /// implementation type. When identifier is set, requests must supply that id.
        /// </summary>
        public override void Bind(DiContainer container)
        {
            Type interfaceImpl = Type.GetType(interfaceType);
            Type implementation = Type.GetType(implementationType);
            if (string.IsNullOrEmpty(identifier))
                container.Bind(new Type[] { interfaceImpl }).To(implementation).AsSingle();
            else
                container.Bind(new Type[] { interfaceImpl }).WithId(identifier).To(implementation).AsSingle();

        }
    }
    public class InterfaceToSinglePrefabBindingDefinition : ToSinglePrefabBindingDefinition
    {
        [XmlAttribute] public string interfaceType;

        public InterfaceToSinglePrefabBindingDefinition()
        {
        }

        /// <summary>
        /// Unlike the other definitions, this one requires an identifier and throws SMKException
        /// without it. The interface is bound under that id to a single instance created from the
        /// prefab resource.
        /// </summary>
        public override void Bind(DiContainer container)
        {
            Type interfaceImpl = Type.GetType(interfaceType);
            Type implementation = Type.GetType(implementationType);
            
            if (string.IsNullOrEmpty(identifier))
                throw new SMKException(0, 100, "Identifier for InterfaceToSinglePrefabBindingDefinition cannot be null");
            else
                container.Bind(new Type[] { interfaceImpl }).WithId(identifier).FromPrefabResource(prefab).AsSingle();
        }
    }

}
