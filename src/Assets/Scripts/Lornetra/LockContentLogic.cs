using UnityEngine;
using System.Linq;
using Assets.Scripts.Common.DrawALetter;

namespace Assets.Scripts.Lornetra
{
	/// <summary>
	/// Is a lazily created ScriptableObject singleton. It holds the lock objects that
	/// LockObjectContainer passes in and checks whether a product is unlocked.
	/// </summary>
	public class LockContentLogic : ScriptableObject
	{
		static LockContentLogic _instance;
		GameObject[] _lockObjects;

		public static LockContentLogic instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = ScriptableObject.CreateInstance<LockContentLogic>();
				}
				return _instance;
			}
		}
		/// <summary>
		/// Returns true when the product is unlocked. When it is locked, it also schedules DoTouch
		/// on the IAPUILockButton of the lock object for the current language.
		/// </summary>
		public bool IsLanguageLocked(string productId)
		{
			bool isUnlocked = InAppProducts.instance.GetUnlock(productId);
			if(!isUnlocked)
			{
				GetCurrentLockObj().GetComponent<IAPUILockButton>().Invoke("DoTouch", 0f);
			}
			return isUnlocked;
		}
		public void InitializeLockObjects(GameObject[] lockObjects)
		{
			_lockObjects = lockObjects;
		}
		/// <summary>
		/// Requires InitializeLockObjects to have run first. It skips destroyed entries and returns
		/// the first whose name contains the language string; otherwise it falls back to the first
		/// entry, or null when the array is empty.
		/// </summary>
		GameObject GetCurrentLockObj()
		{
			var currentLang = GlobalSingletonBehaviour<AppState>.instance.currentLangStr;
			foreach(var lockObj in _lockObjects)
			{
				if(!lockObj)
					continue;
				if(lockObj.name.Contains(currentLang))
				{
					return lockObj;
				}
			}
			return _lockObjects.Length > 0 ? _lockObjects[0] : null;
		}
	}
}
