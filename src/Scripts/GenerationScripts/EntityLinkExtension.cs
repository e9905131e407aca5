/*
 * GameObject shortcuts for EntityLink. Link adds the component when it is missing and then links,
 * so relinking a still-linked object throws; Unlink expects the component to exist.
 */
using Entitas;
using UnityEngine;

public static class EntityLinkExtension {

	public static EntityLink GetEntityLink(this GameObject gameObject) {
		return gameObject.GetComponent<EntityLink>();
	}

	public static EntityLink Link(this GameObject gameObject, Entity entity, Pool pool) {
		var link = GetEntityLink(gameObject);
		if (link == null) {
			link = gameObject.AddComponent<EntityLink>();
		}
		link.Link(entity, pool);
		return link;
	}

	public static void Unlink(this GameObject gameObject) {
		GetEntityLink(gameObject).Unlink();
	}
}
