// Stands in for NGUI's widgets (UI sprites, labels, panels, buttons): plain, they hold what the game sets.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	public virtual float alpha { get; set; } = 1f;

	public abstract void SetRect(float x, float y, float width, float height);
}

public class UIWidget : UIRect {
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	// Pivot at the center, as NGUI's default: the widget moves to the middle of the rectangle.
	public override void SetRect(float x, float y, float width, float height) {
		this.width = (int)System.Math.Round(width);
		this.height = (int)System.Math.Round(height);
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f, pos.z);
	}
}

public class UIBasicSprite : UIWidget {
	public enum Type { Simple, Tiled }

	public Type type = Type.Simple;
}

public class UISprite : UIBasicSprite {
	public UIAtlas atlas;
	public string spriteName;

	// The atlas's entry for spriteName; an atlas without data gives the sprite's own size.
	public UISpriteData GetAtlasSprite() {
		if (atlas != null) {
			foreach (UISpriteData sd in atlas.spriteList) {
				if (sd.name == spriteName) return sd;
			}
		}
		return new UISpriteData { name = spriteName, width = width, height = height };
	}
}

public class UISpriteData {
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour {
	public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;
}

public class UIPanel : UIRect {
	public int depth;
	public Vector2 clipOffset;
	public Vector2 clipSoftness;
	// Center and size of the clipped area.
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

	public Vector2 GetViewSize() {
		return new Vector2(baseClipRegion.z, baseClipRegion.w);
	}

	public override void SetRect(float x, float y, float width, float height) {
		baseClipRegion = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}
}

public class UISlider : MonoBehaviour {
	public float value;
}

public class UIScrollView : MonoBehaviour {
	public delegate void OnDragNotification();

	public OnDragNotification onDragFinished;
}

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Sent by name to the touched object.
	void OnClick() {
		if (enabled) EventDelegate.Execute(onClick);
	}
}
