/*
 * Gives spawned objects a type copied from their model, and looks up the matching sprite in the
 * current level's graphics set by that type.
 */
using System.Linq;
using UnityEngine;

public abstract class ActiveObject : MonoBehaviour {
	public SpawnableObjectType Type {
		get;
		private set;
	}

	public virtual void Initialize(Model.Object myModel) {
		Type = myModel.Type;
	}

	internal virtual Sprite GraphicsSprite {
		get {
			// First throws if no entry matches the type.
			GraphicsSet.ObjectImage image = Level.Instance.graphicsSet.objectSprites.First (x => x.type == this.Type);
			return image.sprite;
		}
	}

	internal static Sprite GetSpriteByType(SpawnableObjectType type) {
		GraphicsSet.ObjectImage image = Level.Instance.graphicsSet.objectSprites.First (x => x.type == type);
		return image.sprite;
	}

}
