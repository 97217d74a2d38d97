/*
 * Base behaviour and generic manager for objects that register themselves in a list kept per type.
 * A RegisteredObject calls DoRegister(true) from Awake only when it includes inactive objects;
 * otherwise it retries from every Update and FixedUpdate until a call returns true. The base
 * DoRegister returns false, so subclasses must route it to their manager. The manager takes the
 * static instance in Start, so no object is listed before some manager has started. Frame and
 * fixed ticks go to the OnUpdate and OnFixed overrides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace brivatia {

// Inherit from this and you get an update manager

public class RegisteredObject : MonoBehaviour {
    // Specify whether we want to be updated even if the object is inactive
    public enum eObjectLifetime { IgnoreInactiveObjects, IncludeInactiveObjects }

    public virtual eObjectLifetime ObjectLifetime { get { return eObjectLifetime.IgnoreInactiveObjects; } }

    protected bool isRegistered = false;

    public void Awake() {
        if (ObjectLifetime == eObjectLifetime.IncludeInactiveObjects &&
            DoRegister(true)) {
            isRegistered = true;
        }

        OnAwake();
    }

    public void Update() {
        if (!isRegistered && DoRegister(true)) {
            isRegistered = true;
        }

        OnUpdate(Time.deltaTime);
    }

    public void FixedUpdate() {
        if (!isRegistered && DoRegister(true)) {
            isRegistered = true;
        }

        OnFixed(Time.fixedDeltaTime);
    }


    void OnDisable() {
        Disable();
    }


    /// <summary>
    /// Objects that include inactive objects stay listed while disabled; for them only OnDestroy
    /// removes the entry.
    /// </summary>
    protected virtual void Disable() {
        if (ObjectLifetime == eObjectLifetime.IgnoreInactiveObjects && isRegistered) {
            if (DoRegister(false)) {
                isRegistered = false;
            }
        }
    }


	private void OnDestroy() {
		if (isRegistered && DoRegister(false)) {
			isRegistered = false;
		}
		OnDestroyed();
	}

	protected virtual void OnDestroyed() {

	}

    public virtual void OnAwake() {
    }

    public virtual void OnUpdate(float elapsed) {
    }

    public virtual void OnFixed(float elapsed) {
    }

    public virtual bool DoRegister(bool register) { return false; }
}


// A manager we can use - just add any non standard registration for your object, in DoRegister
// Then *after* this, make a new manager that returns the correct type

public class RegisteredObjectManagerSingleton<T> : MonoBehaviour where T : RegisteredObject {
    /// <summary>
    /// C# keeps one static field per closed generic type, so each T has its own manager slot.
    /// </summary>
    protected static RegisteredObjectManagerSingleton<T> instance;
    public static RegisteredObjectManagerSingleton<T> Instance { get { return instance; } }

    public List<T> ActiveItems { get { return activeItems; } }
    private List<T> activeItems = new List<T>();

    // Debug
    [Header("Debug Only - In editor to report at runtime who we have in our list set this")]
    public bool reportToConsole = false;




    void Start() {
        instance = this;
        // The debug flag is forced off on every Start, whatever the Inspector held.
        reportToConsole = false;

        OnStart();
    }

    public virtual void OnStart()
    {
    }

    void Update() {
        OnUpdate(Time.deltaTime);
    }

	public virtual void OnUpdate(float elapsed) {
			
	}

    /// <summary>
    /// OnAdd and OnRemove are called only when membership actually changes, so an item already
    /// listed is not passed to OnAdd again. The result is true either way, which marks the caller
    /// as registered or unregistered.
    /// </summary>
    private bool _Register(T item, bool register) {
        if (register) {
            if (!activeItems.Contains(item)) {
                OnAdd(item);
            }
        }
        else {
            if (activeItems.Contains(item)) {
                OnRemove(item);
            }
        }

        return true;
    }

    public virtual void OnAdd(T item) {
		activeItems.Add(item);
	}

    public virtual void OnRemove(T item) {
		activeItems.Remove(item);
	}

    // Calls from objects with a reference ot this
    public static bool Register(T item, bool register)
    {
        // Returns false when no manager has started. This leaves the caller's isRegistered
        // unchanged, so it tries again on the next Update or FixedUpdate.
        if (instance)
        {
            return instance._Register(item, register);
        }
        return false;
    }
}
}
