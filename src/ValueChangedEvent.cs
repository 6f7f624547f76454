/*
 * Concrete, non-generic subclass of UnityEvent whose listeners receive one int.
 */
using UnityEngine.Events;

public class ValueChangedEvent : UnityEvent<int> {
	public ValueChangedEvent() {}
}
