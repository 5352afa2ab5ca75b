// Stand-in for Unity's Instantiate: copies a GameObject hierarchy, its components and their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags cFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly sEngine = typeof(Object).Assembly;

		// the copy wakes (Awake, OnEnable) once whole, if its root is active
		internal static Object Instantiate(Object pOriginal, bool pPlace, Vector3 pPosition, Quaternion pRotation)
		{
			GameObject lSource = pOriginal as GameObject;
			if ((object)lSource == null && pOriginal is Component) lSource = ((Component)pOriginal).mGameObject;
			// original -> copy, for Objects inside the hierarchy and for the values cloned
			Dictionary<object, object> lMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> lSources = new List<Component>();
			GameObject lCopy = CopyObject(lSource, null, lMap, lSources);
			lCopy.mName = lSource.mName + "(Clone)";
			Transform lTransform = lCopy.mTransform;
			lTransform.mLocalPosition = pPlace ? pPosition : lSource.mTransform.position;
			lTransform.mLocalRotation = pPlace ? pRotation : lSource.mTransform.rotation;
			foreach (Component lComponent in lSources) CopyFields(lComponent, lMap[lComponent], lMap);
			if (lCopy.activeInHierarchy) Host.ActivationChanged(lCopy, true);
			return pOriginal is Component ? (Object)lMap[pOriginal] : lCopy;
		}

		static GameObject CopyObject(GameObject pSource, Transform pParent, Dictionary<object, object> pMap, List<Component> pSources)
		{
			GameObject lCopy = new GameObject(pSource.mName);
			lCopy.tag = pSource.tag;
			lCopy.mActiveSelf = pSource.mActiveSelf;
			Transform lTransform = lCopy.mTransform;
			lTransform.mLocalPosition = pSource.mTransform.mLocalPosition;
			lTransform.mLocalRotation = pSource.mTransform.mLocalRotation;
			lTransform.mLocalScale = pSource.mTransform.mLocalScale;
			if ((object)pParent != null)
			{
				lTransform.mParent = pParent;
				pParent.mChildren.Add(lTransform);
			}
			pMap[pSource] = lCopy;
			pMap[pSource.mTransform] = lTransform;
			foreach (Component lComponent in pSource.mComponents)
			{
				if (lComponent is Transform) continue;
				// a new instance: the field initialisers run
				Component lNew = (Component)Activator.CreateInstance(lComponent.GetType(), true);
				lNew.mGameObject = lCopy;
				lCopy.mComponents.Add(lNew);
				if (lNew is MonoBehaviour) Host.sScripts.Add((MonoBehaviour)lNew);
				pMap[lComponent] = lNew;
				pSources.Add(lComponent);
			}
			foreach (Transform lChild in pSource.mTransform.mChildren) CopyObject(lChild.mGameObject, lTransform, pMap, pSources);
			return lCopy;
		}

		// a script's serialized fields; every field of an engine component (but [NonSerialized] ones)
		static void CopyFields(object pSource, object pCopy, Dictionary<object, object> pMap)
		{
			for (Type lType = pSource.GetType(); lType != typeof(Component) && lType != typeof(object); lType = lType.BaseType)
			{
				if (lType == typeof(MonoBehaviour)) continue;
				bool lEngine = lType.Assembly == sEngine;
				foreach (FieldInfo lField in lType.GetFields(cFlags))
				{
					if (lField.IsDefined(typeof(NonSerializedAttribute), false) || lField.IsLiteral) continue;
					if (!lEngine && !IsSerialized(lField)) continue;
					lField.SetValue(pCopy, CopyValue(lField.GetValue(pSource), lEngine, pMap));
				}
			}
		}

		// what Unity serializes: public or [SerializeField] fields of serializable types
		static bool IsSerialized(FieldInfo pField)
		{
			if (pField.IsInitOnly) return false;
			if (!pField.IsPublic && !pField.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializable(pField.FieldType);
		}

		static bool IsSerializable(Type pType)
		{
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(pType)) return true;
			if (pType.IsValueType && pType.Assembly == sEngine) return true;
			if (pType.IsArray) return pType.GetArrayRank() == 1 && !pType.GetElementType().IsArray && IsSerializable(pType.GetElementType());
			if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type lElement = pType.GetGenericArguments()[0];
				return !lElement.IsArray && !(lElement.IsGenericType && lElement.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(lElement);
			}
			return pType.IsDefined(typeof(SerializableAttribute), false) && !pType.IsAbstract && !pType.IsGenericType
				&& !typeof(Delegate).IsAssignableFrom(pType) && pType.Assembly != typeof(object).Assembly;
		}

		// Objects inside the copy are re-pointed, others kept; arrays, lists and [Serializable] (or engine) class values are copied
		static object CopyValue(object pValue, bool pEngine, Dictionary<object, object> pMap)
		{
			// A null value stays null in the copy. Unity's serializer instead gives a null field
			// of a serializable custom class a new instance, and a null array or list an empty
			// one.
			if (pValue == null) return null;
			object lMapped;
			// A value met twice is copied once, and both fields share that copy, cycles included.
			// Unity's serializer gives each reference to a plain serializable class its own copy.
			if (pMap.TryGetValue(pValue, out lMapped)) return lMapped;
			// The runtime type is copied here. Unity serializes a plain class value as the field's
			// declared type, which drops the fields of a derived class.
			Type lType = pValue.GetType();
			if (pValue is Object || lType.IsValueType || pValue is string) return pValue;
			if (pValue is Array)
			{
				Array lSource = (Array)pValue;
				Array lArray = Array.CreateInstance(lType.GetElementType(), lSource.Length);
				pMap[pValue] = lArray;
				for (int i = 0; i < lSource.Length; i++) lArray.SetValue(CopyValue(lSource.GetValue(i), pEngine, pMap), i);
				return lArray;
			}
			if (pValue is IList && lType.IsGenericType)
			{
				IList lList = (IList)Activator.CreateInstance(lType);
				pMap[pValue] = lList;
				foreach (object lItem in (IList)pValue) lList.Add(CopyValue(lItem, pEngine, pMap));
				return lList;
			}
			bool lEngineClass = lType.Assembly == sEngine;
			if (lEngineClass || (!pEngine && IsSerializable(lType)))
			{
				object lCopy = lType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(lType, true) : RuntimeHelpers.GetUninitializedObject(lType);
				pMap[pValue] = lCopy;
				for (Type lClass = lType; lClass != typeof(object); lClass = lClass.BaseType)
				{
					foreach (FieldInfo lField in lClass.GetFields(cFlags))
					{
						if (lField.IsDefined(typeof(NonSerializedAttribute), false) || lField.IsLiteral) continue;
						if (!lEngineClass && !IsSerialized(lField)) continue;
						lField.SetValue(lCopy, CopyValue(lField.GetValue(pValue), lEngineClass, pMap));
					}
				}
				return lCopy;
			}
			return pValue;
		}
	}
}
