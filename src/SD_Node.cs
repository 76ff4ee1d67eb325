/*
 * Parses node rows in a fixed column order, converts the stage column into the nested enum, and
 * registers each node by name.
 */
using UnityEngine;
public class SD_Node : SDBase<SD_Node>
{
    public enum STAGE_REQ
    {
        ANY,
        BARREN,
        LAVA,
        MACHINE
    }
	
	public string type;
    public ParsableObject main;
    public float enemy_force;
    public string cate;
	public float weight;
	public STAGE_REQ stage;
    public string display_name;
    public string note;

    public string usages;
    public string unit;
    public string hero_menu;

	public override void ParseLine(string[] line)
	{
		
        int ind = 0;
        Fill(line[ind++] , out name);
        Fill(line[ind++],out type);
        Fill(line[ind++],out main);
        Fill(line[ind++],out enemy_force);
        Fill(line[ind++],out cate);
		Fill(line[ind++],out weight);
		FillEnum<STAGE_REQ>(line[ind++],out stage);
        Fill(line[ind++],out display_name);
        Fill(line[ind++],out note);
        Fill(line[ind++],out usages);
        Fill(line[ind++],out unit);
        Fill(line[ind++],out hero_menu);

        // An empty main column leaves main null. Replacing it with an empty object means main is
        // never null once the node is registered.
        if (main == null)
        {
            main = new ParsableObject();
        }
        AddItemToDictionary(this);
	}
}
