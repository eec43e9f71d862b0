/*
 * Base for components that show localised content: on Awake each one subscribes to
 * LanguageManager.OnChangedLocalisation and renders once, and every later key, argument or
 * language change calls the subclass's OnLocalisationChange to render again.
 */
using UnityEngine;
using JalvaNor.Platypus.Util;

namespace JalvaNor.Platypus.Localisation
{
	[ExecuteInEditMode]
	public abstract class BaseLocalisable : MonoBehaviour, ILocalisable
	{
		/// <summary>
		/// Lets serialized data stored under the name "key" load into this field.
		/// </summary>
		[UnityEngine.Serialization.FormerlySerializedAs("key")]
		[SerializeField] 
		protected string 	_key;
		private	  string	_previousKey;
		[SerializeField] 
		protected string[]	_args;

		protected virtual void Awake()
		{
			if (string.IsNullOrEmpty(_key))
				Debug.LogWarning("Key for '" + name + "' is empty.", gameObject);

			Subscribe();

			OnLocalisationChange();
		}

		protected virtual void OnDestroy()
		{
			// The event is static, so without this the manager would keep calling a destroyed
			// component.
			Unsubscribe();
		}

		protected virtual void Update()
		{
		}

		public virtual void Subscribe()
		{
			LanguageManager.OnChangedLocalisation += OnLocalisationChange;
		}

		public virtual void Unsubscribe()
		{
			LanguageManager.OnChangedLocalisation -= OnLocalisationChange;
		}

		public abstract void OnLocalisationChange();

		public virtual string GetKey()
		{
			return _key;
		}

		public virtual string[] GetArgs()
		{
			return _args;
		}

		public virtual void SetKey(string key)
		{
			_key = key;
			OnLocalisationChange();
		}

		public virtual void SetArgs(params string[] args)
		{
			_args = args;
			OnLocalisationChange();
		}

		public virtual void SetKeyAndArgs(string key, params string[] args)
		{
			_key = key;
			_args = args;
			OnLocalisationChange();
		}
	}
}
