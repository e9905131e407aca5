/*
 * Ties a GameObject to one Entitas entity. Link records the entity and pool and retains the entity
 * with this component as owner, and Unlink releases it. Linking twice or unlinking twice throws.
 */
using System;
using Entitas;
using UnityEngine;

public class EntityLink : MonoBehaviour {

	Entity _entity;
	Pool _pool;

	public Entity entity { get { return _entity; } }
	public Pool pool { get { return _pool; } }

	public void Link(Entity entity, Pool pool) {
		if(_entity != null) {
			throw new Exception("EntityLink is already linked to " + _entity + "!");
		}

		_entity = entity;
		_pool = pool;
		_entity.Retain(this);
	}

	public void Unlink() {
		if(_entity == null) {
			throw new Exception("EntityLink is already unlinked!");
		}

		_entity.Release(this);
		_entity = null;
		_pool = null;
	}
}
