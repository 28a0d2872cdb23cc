// Stand-in for Unity's UI and event parts (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): plain components holding what the scripts set. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {

	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>
	/// Persistent calls (target and method name, as a scene file keeps them) and listeners added at
	/// run time. Instantiate copies the persistent calls only, pointed at the copy.
	/// </summary>
	public abstract class UnityEventBase {
		readonly List<(Object target, string method)> _persistent = new List<(Object, string)>();
		public void AddPersistentListener(Object target, string method) { _persistent.Add((target, method)); }
		internal UnityEventBase Copy(Func<Object, Object> remap) {
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (var call in _persistent) copy._persistent.Add((remap(call.target), call.method));
			return copy;
		}
		protected void InvokePersistent(object[] args) {
			foreach (var call in _persistent.ToList()) {
				if (call.target != null) Engine.Send((Component)call.target, call.method, args);
			}
		}
	}

	public class UnityEvent : UnityEventBase {
		event UnityAction _listeners;
		public void AddListener(UnityAction call) { _listeners += call; }
		public void Invoke() {
			InvokePersistent(new object[0]);
			_listeners?.Invoke();
		}
	}

	public abstract class UnityEvent<T0, T1> : UnityEventBase {
		event UnityAction<T0, T1> _listeners;
		public void AddListener(UnityAction<T0, T1> call) { _listeners += call; }
		public void Invoke(T0 arg0, T1 arg1) {
			InvokePersistent(new object[] { arg0, arg1 });
			_listeners?.Invoke(arg0, arg1);
		}
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {}
}

namespace UnityEngine.UI {

	public class Graphic : EventSystems.UIBehaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class RawImage : Graphic {
		public Texture texture;
	}

	public class Image : Graphic {}

	public class Slider : EventSystems.UIBehaviour {
		public float value;
	}

	public class Button : EventSystems.UIBehaviour {
		public class ButtonClickedEvent : Events.UnityEvent {}
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ScrollRect : EventSystems.UIBehaviour {
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public MovementType movementType;
	}
}
