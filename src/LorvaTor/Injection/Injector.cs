/*
 * Fills fields marked with the Inject attribute from a static registry keyed either by type or by
 * string identifier. Inject gets the cached list of attributed fields from ReflectedType and calls
 * Find for each one. Find checks the registry and, for component or interface fields on a
 * Component, falls back to the object's own components and then its parents. If a field is still
 * null on an active MonoBehaviour with injectOnStart set, it is retried one frame later through a
 * coroutine. Otherwise Set writes the value. The registries are static and shared, so Bind must
 * come before Inject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq.Expressions;
using UnityEngine;

namespace LorvaTor.Injection {

  public static class Injector {
    /// <summary>
    /// Lookup uses the field's declared type exactly, so an instance bound under its runtime
    /// subclass type won't fill a base-typed field unless it was bound with Bind&lt;T&gt;.
    /// </summary>
    private static Dictionary<Type, object> bindingsByType = new Dictionary<Type, object>();
    private static Dictionary<string, object> bindingsByName = new Dictionary<string, object>();

    public static void Inject(this object o) {
      ReflectedType type = ReflectedType.Get(o.GetType());

      for (int i = 0; i < type.fields.Length; i++) {
        ReflectedField field = type.fields[i];
        object value = Find(o, field);
        MonoBehaviour behaviour = o as MonoBehaviour;

        if (value == null && field.attribute.injectOnStart && behaviour != null && behaviour.gameObject.activeInHierarchy) {
          // Waits for Start, so bindings made until then may still fill it
          behaviour.StartCoroutine(InjectOnStart(behaviour, field));
          continue;
        }

        Set(o, field, value);
      }
    }

    private static IEnumerator InjectOnStart(object o, ReflectedField field) {
      // yield return null resumes on the next frame. Find runs again so a binding added in between
      // is picked up, and Set runs even if the value is still null, which logs when the field is
      // required.
      yield return null;
      Set(o, field, Find(o, field));
    }

    private static void Set(object o, ReflectedField field, object value) {
      // allowNull only matters when required is true. The field is assigned null either way,
      // overwriting any value it already held.
      if (value == null && field.attribute.required && !field.attribute.allowNull) {
        Debug.LogError(string.Format("Injector : Trying to inject a null value in a {0} field type. Check your binding order or set allowNull to true in the Inject attribute.", o.GetType()));
      }

      field.fieldInfo.SetValue(o, value);
    }

    private static object Find(object o, ReflectedField field) {
      object value = null;
      // A field without an identifier is looked up by its declared type, and one with an
      // identifier only by name; the two registries never mix.
      if (field.attribute.identifier.IsNullOrEmpty()) {
        bindingsByType.TryGetValue(field.type, out value);
      }
      else {
        bindingsByName.TryGetValue(field.attribute.identifier, out value);
      }

      // Else on the object's components, then in its parents
      Component component = o as Component;
      // The component fallback applies only when nothing was bound, the target is a Component, and
      // the field type is an interface or a Component subtype. For example, an unbound int field
      // on a MonoBehaviour returns null here.
      if (value != null || component == null || !(field.type.IsInterface || typeof(Component).IsAssignableFrom(field.type))) return value;
      if (field.attribute.injectComponent) value = component.GetComponent(field.type);
      // The parent search starts at the parent, so a component on this object itself is reached
      // only through injectComponent above.
      if (value == null && field.attribute.expectedFromParent && component.transform.parent != null) value = component.transform.parent.GetComponentInParent(field.type);
      return value;
    }

    public static void Bind(object o) {
      BindInternal(o.GetType(), o);
    }

    /// <summary>
    /// Registers under T, so a value can be bound as an interface or base type; the object is not
    /// checked to actually be a T.
    /// </summary>
    public static void Bind<T>(object o) {
      BindInternal(typeof(T), o);
    }

    /// <summary>
    /// Removes whatever is bound under the object's runtime type, not only this particular
    /// instance.
    /// </summary>
    public static void Unbind(object o) {
      UnbindInternal(o.GetType());
    }

    public static void Unbind<T>() {
      UnbindInternal(typeof(T));
    }

    private static void BindInternal(Type type, object value) {
      // Rebinding replaces the old value with a warning instead of the exception Dictionary.Add
      // would throw on a duplicate key.
      if (bindingsByType.ContainsKey(type)) {
        Debug.LogWarning(string.Format("Injector : Trying to rebind object of type {0} Please fix it!", type));
        bindingsByType.Remove(type);
      }

      bindingsByType.Add(type, value);
    }

    private static void UnbindInternal(Type type) {
      if (!bindingsByType.ContainsKey(type)) {
        Debug.LogWarning(string.Format("Injector : Trying to unbind missing object of type {0}. Please fix it!", type));
        return;
      }

      bindingsByType.Remove(type);
    }

    public static void Bind(object o, string identifier) {
      if (bindingsByName.ContainsKey(identifier)) {
        Debug.LogWarning(string.Format("Injector : Trying to rebind object with identifier {0}. Please fix it!", identifier));
        bindingsByName.Remove(identifier);
      }

      bindingsByName.Add(identifier, o);
    }

    public static void Unbind(string identifier) {
      if (!bindingsByName.ContainsKey(identifier)) {
        Debug.LogWarning(string.Format("Injector : Trying to unbind missing object with identifier {0}. Please fix it!", identifier));
        return;
      }

      bindingsByName.Remove(identifier);
    }
  }

  public class ReflectedType {

    private static Type InjectAttributeType = typeof(Inject);
    private static Dictionary<Type, ReflectedType> reflections = new Dictionary<Type, ReflectedType>();

    public ReflectedField[] fields;

    /// <summary>
    /// Results are cached per Type in a static dictionary, so each type's fields are scanned once
    /// for the life of the domain.
    /// </summary>
    public static ReflectedType Get(Type type) {
      if (!reflections.ContainsKey(type)) {
        reflections.Add(type, Create(type));
      }

      return reflections[type];
    }

    private static ReflectedType Create(Type type) {
      ReflectedType reflection = new ReflectedType();

      List<ReflectedField> reflectedFields = new List<ReflectedField>();
      List<FieldInfo> fieldInfos = new List<FieldInfo>();
      // Walking the base chain with DeclaredOnly includes private fields of base classes. Static
      // is also requested, so attributed static fields are injected too.
      for (Type t = type; t != null; t = t.BaseType) fieldInfos.AddRange(t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly));
      for (int i = 0; i < fieldInfos.Count; i++) {
        FieldInfo fieldInfo = fieldInfos[i];
        object[] attributes = fieldInfo.GetCustomAttributes(InjectAttributeType, true);
        if (attributes.Length > 0) {
          ReflectedField reflected = new ReflectedField();
          reflected.type = fieldInfo.FieldType;
          reflected.attribute = attributes[0] as Inject;
          reflected.fieldInfo = fieldInfo;
          reflectedFields.Add(reflected);
        }
      }

      reflection.fields = reflectedFields.ToArray();
      return reflection;
    }
  }

  public class ReflectedField {
    public Type type;
    public Inject attribute;
    public FieldInfo fieldInfo;
  }

  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class Inject : System.Attribute {
    public string identifier;
    public bool allowNull;
    public bool required = true;
    public bool injectComponent = true;
    public bool injectOnStart = true;
    public bool expectedFromParent = true;
    /// <summary>
    /// This constructor leaves injectComponent and injectOnStart true; they can be changed through
    /// named arguments in the attribute.
    /// </summary>
    public Inject(bool allowNull = false, bool required = true, bool expectedFromParent = true) {
      this.allowNull = allowNull;
      this.required = required;
      this.expectedFromParent = expectedFromParent;
    }

    /// <summary>
    /// In the identifier form, required and expectedFromParent keep their default of true.
    /// </summary>
    public Inject(string identifier, bool allowNull = false) {
      this.identifier = identifier;
      this.allowNull = allowNull;
    }
  }
}
