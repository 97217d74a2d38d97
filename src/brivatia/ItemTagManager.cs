/*
 * ItemTag is a registered object with a string id. It registers with ItemTagManager from Awake and
 * stays registered while disabled.
 */
using UnityEngine;

namespace brivatia {
public class ItemTag : RegisteredObject {
	public string id = "my_id";

	public override bool DoRegister(bool register) { return ItemTagManager.Register(this, register);  }
	public override eObjectLifetime ObjectLifetime => eObjectLifetime.IncludeInactiveObjects;
}

public class ItemTagManager : RegisteredObjectManagerSingleton<ItemTag> {
}
}
