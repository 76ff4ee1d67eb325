/*
 * Picks a map node's icon sprite every frame from the node's category and puts it on whichever of
 * the sprite renderer or UI image is assigned. Refresh looks most sprites up through IconDic, asks
 * resource nodes for their own mini icon, and hides the whole object when no sprite results.
 * GetSprite reads the shown sprite back and prefers the image when both are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUI_NodeIcon : MonoBehaviour
{
	public SpriteRenderer sr;
	public Image img;



	public MapNode node; 


	// Update is called once per frame
	void Update()
	{
		Refresh();
	}

	public void Refresh()
	{
		Sprite sp = null;
		if (node == null)
		{
			return;
		}

		// MONSTER and any unlisted category leave sp null, which hides the icon below.
		switch (node.sd_node.cate)
		{
			case "HOME":
				sp = IconDic.self.Get("system", "NODE_HOME"); break;
			case "RES":
				sp = ((Node_Resource)node).GetMiniIcon(); break;
			case "MONSTER":
				sp = null;break;
			case "TARGET":
				sp = IconDic.self.Get("system", "NODE_DEFAULT_2");
				if (node.completed)
					sp = IconDic.self.Get("system", "NODE_DEFAULT");
				break;
			case "REWARD":
				var n_re = (Node_Reward)node;
				// The icon name is built from indexF1, e.g. 3 gives NODE_OPT_3.
				sp = IconDic.self.Get("system", "NODE_OPT_" + n_re.indexF1);
				break;
			case "SP":
				sp = IconDic.self.Get("system", "NODE_SP");
				break;
			case "ROCKET":
				if (node.completed) 
					sp = IconDic.self.Get("system", "NODE_ROCKET_1");
				else
					sp = IconDic.self.Get("system", "NODE_ROCKET_2");
				break;
			case "WAVE":
				sp = IconDic.self.Get("system", "NODE_WAVE");
				break;
		}

		if (sp == null)
		{
			// Once the object is inactive, Unity stops calling Update, so Refresh no longer runs
			// here until something else reactivates it.
			gameObject.SetActive(false);
		}
		if (sr != null)
		{
			sr.sprite = sp;
		}

		if (img != null)
		{
			img.sprite = sp; 
		}


	}

	public Sprite GetSprite()
	{
		Sprite result = null;
		if (sr != null)
		{
			result = sr.sprite;
		}
		if(img !=null)
		{
			result = img.sprite;
		}
		return result;
	}

}
