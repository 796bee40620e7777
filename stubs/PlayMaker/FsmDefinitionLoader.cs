// Stand-in part of PlayMaker: builds an Fsm from a plain definition (PlayMaker keeps FSMs in its
// own serialised form; here they ship as XML files under Application.dataPath).
//
// Definition format:
//
//   <fsm name="Simulator" start="Idle">
//     <variables>
//       <bool name="EnableInputs" value="true"/>     bool, float, int, string: value as text
//       <enum name="Mode" type="Ns.EnumType" value="A"/>
//       <vector2 name="Angle" value="1.5,2"/>
//       <object name="gLoginError"/>                  object, gameObject: start empty
//     </variables>
//     <globalTransition event="gOnError" to="Error"/>  from any state
//     <state name="Idle">
//       <action type="TellaDor.PlayMaker.Actions.SystemCheckAction">
//         <field name="eventContinue" event="Continue"/>
//         <field name="storeInteropResultsIn" var="gLoginError"/>
//         <field name="everyFrame" value="true"/>
//       </action>
//       <transition event="Continue" to="Next"/>
//     </state>
//     ...
//   </fsm>
//
// - start names the start state (default: the first state). States run their actions in order.
// - An action's type is its full class name (a short name works while it is unique), looked up
//   in the loaded assemblies and those they reference. The loader creates it, calls its Reset, then sets the listed fields (public or
//   not, declared on it or a base class):
//   - a plain field (bool, int, float, double, string, enum): value="..." (enum by member name);
//   - FsmEvent: event="name" (the FSM's event of that name);
//   - FsmBool/FsmFloat/FsmInt/FsmString/FsmVector2: value="..." for a value of its own, or
//     var="name" to share the FSM variable of that name (writing Value writes the variable);
//   - FsmEnum: value="Member" with type="Ns.EnumType", or var="name";
//   - FsmObject/FsmGameObject: var="name";
//   - FsmVar: var="name" (its variableName);
//   - FsmOwnerDefault: var="name" of a gameObject variable; otherwise the FSM's own GameObject;
//   - FsmEventTarget: target="Self|GameObject|GameObjectFSM|BroadcastAll", with var="name" of a
//     gameObject variable (else the FSM's own GameObject), fsmName="...", sendToChildren="true",
//     excludeSelf="true".
//   Public fields of those Fsm* types still null afterwards get an empty value (FsmOwnerDefault: the
//   owner), as PlayMaker's serialiser gives them; FsmEvent fields not listed stay null.
// - A transition (in a state) or global transition names an event and the state it goes to. The
//   event FINISHED is sent by the FSM when all actions of the active state have finished.
// Unknown action types, fields, variables or states are errors (FsmDefinitionException).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    internal class FsmDefinitionException : Exception
    {
        public FsmDefinitionException(string message)
            : base(message)
        {
        }
    }

    internal static class FsmDefinitionLoader
    {
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        /// <summary>Reads the definition file at a path relative to Application.dataPath.</summary>
        public static Fsm LoadFile(string relativePath)
        {
            string path = Path.Combine(Application.dataPath, relativePath);
            if (!File.Exists(path))
                throw new FsmDefinitionException("FSM definition not found: " + path);
            return Load(File.ReadAllText(path));
        }

        public static Fsm Load(string definitionXml)
        {
            XElement root = XDocument.Parse(definitionXml).Root;
            if (root == null || root.Name.LocalName != "fsm")
                throw new FsmDefinitionException("An FSM definition starts with <fsm>");
            Fsm fsm = new Fsm();
            fsm.Name = (string)root.Attribute("name") ?? fsm.Name;

            XElement variables = root.Element("variables");
            if (variables != null)
            {
                foreach (XElement element in variables.Elements())
                    fsm.Variables.Add(ReadVariable(element));
            }

            fsm.GlobalTransitions = root.Elements("globalTransition").Select(t => ReadTransition(fsm, t)).ToArray();
            List<FsmState> states = new List<FsmState>();
            foreach (XElement stateElement in root.Elements("state"))
            {
                FsmState state = new FsmState(Required(stateElement, "name"));
                state.Actions = stateElement.Elements("action").Select(a => ReadAction(fsm, a)).ToArray();
                state.Transitions = stateElement.Elements("transition").Select(t => ReadTransition(fsm, t)).ToArray();
                states.Add(state);
            }
            fsm.States = states.ToArray();
            fsm.StartState = (string)root.Attribute("start") ?? (states.Count > 0 ? states[0].Name : string.Empty);

            if (states.Count > 0 && fsm.GetState(fsm.StartState) == null)
                throw new FsmDefinitionException("FSM " + fsm.Name + ": no start state " + fsm.StartState);
            foreach (FsmTransition transition in fsm.GlobalTransitions.Concat(states.SelectMany(s => s.Transitions)))
            {
                if (fsm.GetState(transition.ToState) == null)
                    throw new FsmDefinitionException("FSM " + fsm.Name + ": no state " + transition.ToState);
            }
            return fsm;
        }

        private static NamedVariable ReadVariable(XElement element)
        {
            NamedVariable variable;
            string value = (string)element.Attribute("value");
            switch (element.Name.LocalName)
            {
                case "bool": variable = new FsmBool(); break;
                case "float": variable = new FsmFloat(); break;
                case "int": variable = new FsmInt(); break;
                case "string": variable = new FsmString(); break;
                case "vector2": variable = new FsmVector2(); break;
                case "enum": variable = new FsmEnum(); break;
                case "object": variable = new FsmObject(); break;
                case "gameObject": variable = new FsmGameObject(); break;
                default: throw new FsmDefinitionException("Unknown variable type <" + element.Name.LocalName + ">");
            }
            variable.Name = Required(element, "name");
            if (value != null)
                variable.RawValue = Parse(LiteralType(variable, element), value);
            return variable;
        }

        private static FsmTransition ReadTransition(Fsm fsm, XElement element)
        {
            return new FsmTransition
            {
                FsmEvent = fsm.GetEvent(Required(element, "event")),
                ToState = Required(element, "to")
            };
        }

        private static FsmStateAction ReadAction(Fsm fsm, XElement element)
        {
            string typeName = Required(element, "type");
            Type type = FindType(typeName, t => typeof(FsmStateAction).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null)
                throw new FsmDefinitionException("FSM " + fsm.Name + ": no action type " + typeName);
            FsmStateAction action = (FsmStateAction)Activator.CreateInstance(type, true);
            action.Reset();
            foreach (XElement fieldElement in element.Elements("field"))
            {
                string fieldName = Required(fieldElement, "name");
                FieldInfo field = FindField(type, fieldName);
                if (field == null)
                    throw new FsmDefinitionException("FSM " + fsm.Name + ": " + typeName + " has no field " + fieldName);
                field.SetValue(action, FieldValue(fsm, field.FieldType, fieldElement));
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(action) == null && IsSerialisedFsmType(field.FieldType))
                    field.SetValue(action, Activator.CreateInstance(field.FieldType));
            }
            return action;
        }

        private static bool IsSerialisedFsmType(Type type)
        {
            return typeof(NamedVariable).IsAssignableFrom(type) || type == typeof(FsmOwnerDefault)
                || type == typeof(FsmVar) || type == typeof(FsmEventTarget);
        }

        private static object FieldValue(Fsm fsm, Type fieldType, XElement element)
        {
            string value = (string)element.Attribute("value");
            string variableName = (string)element.Attribute("var");
            if (fieldType == typeof(FsmEvent))
                return fsm.GetEvent(Required(element, "event"));
            if (fieldType == typeof(FsmVar))
                return new FsmVar { variableName = Required(element, "var") };
            if (fieldType == typeof(FsmOwnerDefault))
                return OwnerDefault(fsm, variableName);
            if (fieldType == typeof(FsmEventTarget))
            {
                return new FsmEventTarget
                {
                    target = (FsmEventTarget.EventTarget)Parse(typeof(FsmEventTarget.EventTarget), Required(element, "target")),
                    gameObject = OwnerDefault(fsm, variableName),
                    fsmName = (string)element.Attribute("fsmName") ?? string.Empty,
                    sendToChildren = (bool?)element.Attribute("sendToChildren") ?? false,
                    excludeSelf = (bool?)element.Attribute("excludeSelf") ?? false
                };
            }
            if (typeof(NamedVariable).IsAssignableFrom(fieldType))
            {
                if (variableName != null)
                    return Variable(fsm, fieldType, variableName);
                NamedVariable literal = (NamedVariable)Activator.CreateInstance(fieldType);
                literal.RawValue = Parse(LiteralType(literal, element), Required(element, "value"));
                return literal;
            }
            return Parse(fieldType, Required(element, "value"));
        }

        private static FsmOwnerDefault OwnerDefault(Fsm fsm, string variableName)
        {
            if (variableName == null)
                return new FsmOwnerDefault();
            return new FsmOwnerDefault
            {
                OwnerOption = OwnerDefaultOption.SpecifyGameObject,
                GameObject = (FsmGameObject)Variable(fsm, typeof(FsmGameObject), variableName)
            };
        }

        private static NamedVariable Variable(Fsm fsm, Type type, string name)
        {
            NamedVariable variable = fsm.Variables.Find(name);
            if (variable == null || !type.IsInstanceOfType(variable))
                throw new FsmDefinitionException("FSM " + fsm.Name + ": no " + type.Name + " variable " + name);
            return variable;
        }

        /// <summary>The type of the value a literal of this variable type is written as.</summary>
        private static Type LiteralType(NamedVariable variable, XElement element)
        {
            if (variable is FsmBool) return typeof(bool);
            if (variable is FsmFloat) return typeof(float);
            if (variable is FsmInt) return typeof(int);
            if (variable is FsmString) return typeof(string);
            if (variable is FsmVector2) return typeof(Vector2);
            if (variable is FsmEnum)
            {
                string typeName = Required(element, "type");
                Type enumType = FindType(typeName, t => t.IsEnum);
                if (enumType == null)
                    throw new FsmDefinitionException("No enum type " + typeName);
                return enumType;
            }
            throw new FsmDefinitionException(variable.GetType().Name + " takes no value, only var=");
        }

        private static object Parse(Type type, string text)
        {
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(Vector2))
            {
                string[] parts = text.Split(',');
                return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive)
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            throw new FsmDefinitionException("A field of type " + type.Name + " can't be given a value");
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field;
            }
            return null;
        }

        private static string Required(XElement element, string attribute)
        {
            string value = (string)element.Attribute(attribute);
            if (value == null)
                throw new FsmDefinitionException("<" + element.Name.LocalName + "> needs " + attribute + "=");
            return value;
        }

        /// <summary>A type by full or short name, from the loaded assemblies and the ones they reference.</summary>
        private static Type FindType(string name, Func<Type, bool> fits)
        {
            lock (typeCache)
            {
                Type found;
                if (typeCache.TryGetValue(name, out found) && fits(found))
                    return found;
                found = Search(AppDomain.CurrentDomain.GetAssemblies(), name, fits);
                if (found == null)
                {
                    List<Assembly> referenced = new List<Assembly>();
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                        {
                            try
                            {
                                referenced.Add(Assembly.Load(reference));
                            }
                            catch (Exception e) when (e is IOException || e is BadImageFormatException)
                            {
                            }
                        }
                    }
                    found = Search(referenced.Distinct(), name, fits);
                }
                if (found != null)
                    typeCache[name] = found;
                return found;
            }
        }

        private static Type Search(IEnumerable<Assembly> assemblies, string name, Func<Type, bool> fits)
        {
            Type shortMatch = null;
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (!fits(type))
                        continue;
                    if (type.FullName == name || (type.FullName != null && type.FullName.Replace('+', '.') == name))
                        return type;
                    if (type.Name == name && shortMatch == null)
                        shortMatch = type;
                }
            }
            return shortMatch;
        }
    }
}
