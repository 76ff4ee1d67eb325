/*
 * Runs a chapter of seven randomly generated levels split into three phases. OnInit and each
 * counted completion call GenLevel, which refills random_levels with the choices for the current
 * phase, and GetNextLevel hands out the first of them. AddLevel picks a random level and stage,
 * then stacks good or bad mutations by relative difficulty, phase and the inherited cp.diff_ind.
 * OnLevelComplete counts only levels that went through OnLevelStart. The pending choices in
 * random_levels are what OnSave writes and OnLoad restores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ChapterLogic_RANDOM:ChapterLogic
{
	/// <summary>
	/// Levels currently on offer; GenLevel rebuilds it wholesale and it is emptied once the seventh
	/// level is done.
	/// </summary>
	public List<LevelData> random_levels = new List<LevelData>();
	public override void OnInit()
	{
		base.OnInit();
		levels.Clear();
		GenLevel(0);
	}
	
	/// <summary>
	/// Phases 0 and 1 each offer four levels (two NORMAL, one EASY, one HARD); phase 2 offers one
	/// final level, and any other value leaves the list empty.
	/// </summary>
	void GenLevel(int phrase)
	{
		random_levels.Clear();
		switch(phrase)
		{
		case 0:
		AddLevel(LevelRelDiff.NORMAL,phrase);
		AddLevel(LevelRelDiff.NORMAL,phrase);
		AddLevel(LevelRelDiff.EASY,phrase);
		AddLevel(LevelRelDiff.HARD,phrase);
		break;
		case 1:
		AddLevel(LevelRelDiff.NORMAL,phrase);
		AddLevel(LevelRelDiff.NORMAL,phrase);
		AddLevel(LevelRelDiff.EASY,phrase);
		AddLevel(LevelRelDiff.HARD,phrase);
		break;
		case 2:
		AddLevel(LevelRelDiff.NORMAL,phrase);
		break;
		}
	}

	LevelData AddLevel(LevelRelDiff diff,int phrase)
	{
		SD_Level sd_level;
		// Passing true asks ConstData for the pool used by the single phase-2 level.
		sd_level = ConstData.GetRDLevel(phrase==2);
		string abbr = sd_level.name;
		if(sd_level.stage=="ANY")
		{//use any stage specified in ConstData
			sd_stage = ConstData.GetRDStage();
		}else
		{//sd_stage is specified
			sd_stage = SDBase<SD_Stage>.dic[sd_level.stage];
		}
		LevelData ld = AddLevelNode(abbr);
		random_levels.Add(ld);
		ld.state = LevelDataState.NORMAL;

		WeightedList<SD_Mutation> goods = GetMutationPool(MUTATION_TYPE.GOOD);
		WeightedList<SD_Mutation> bads = GetMutationPool(MUTATION_TYPE.BAD);

		// EASY gains one good mutation, HARD one bad, NORMAL none; the phase-2 level gets no
		// reward set here.
		if(phrase!=2)
		{
			switch(diff)
			{
				case LevelRelDiff.EASY:
					SD_Mutation mutation1 = goods.GetRemove();
					ld.mutation_terms.Add(new MutationTerm(mutation1));

					ld.level_reward = ConstData.GenLevelRewardItem(diff);
				break;
				case LevelRelDiff.NORMAL:				
					ld.level_reward = ConstData.GenLevelRewardItem(diff);
				break;
				case LevelRelDiff.HARD:	
                    SD_Mutation mutation2 = bads.GetRemove();
					ld.mutation_terms.Add(new MutationTerm(mutation2));

					ld.level_reward = ConstData.GenLevelRewardItem(diff);
				break;
			}
		}

		// Phases 1 and 2 and diff_ind 2 each add a further bad mutation, so a phase-1 HARD level
		// at diff_ind 2 carries three bad mutations.
		if(phrase!=0)
		{
			SD_Mutation mutation3 = bads.GetRemove();
			ld.mutation_terms.Add(new MutationTerm(mutation3));
		}

		if(cp.diff_ind == 2)
		{
			SD_Mutation mutation4 = bads.GetRemove();
			ld.mutation_terms.Add(new MutationTerm(mutation4));
		}

	return ld;
	}



	public override bool IsCPCompleted()
	{
		return level_completed>=7;
	}


	public override void OnLevelStart(LevelData level)
	{
        levels.Add(level);
				base.OnLevelStart(level);
	}

	public override void OnLevelComplete(LevelData level)
	{
				base.OnLevelComplete(level);
        // Levels that never passed through OnLevelStart stop here, after the base call.
        if(!levels.Contains(level)) return;

				level.state = LevelDataState.COMPLETED;
				cp.state = STG_CP_STATE.NORMAL;
				level_completed++;

					// Phase comes from the count after this completion: counts 1 to 3 keep phase 0
					// (levels 2 to 4), 4 and 5 give phase 1 (levels 5 and 6), and 6 gives phase 2
					// for level 7.
					int phrase = 0;
					if(level_completed>3){phrase=1;}
					if(level_completed==6){phrase=2;}


        if (!IsCPCompleted())
				{
					GenLevel(phrase);
        }else                   
        {
         random_levels.Clear();
        }
				cp.last_played_date = DateTime.Now.ToLocalTime().ToString("g");

	}
	public override int GetTotalLevelNum()
	{
		return (7);
	}

//Here handles the seqence rule
	public override LevelData GetNextLevel()
	{

				if (level_completed >= GetTotalLevelNum()) return null;


				return random_levels[0];
	}




	public override DynOb OnSave()
	{
		DynOb d =  base.OnSave();
        List<object> levels = new List<object>();
        foreach(LevelData level in random_levels)
        {
            levels.Add(level.SaveOb());
        }
        d.SetKey("random_level",levels);
		return d;
	}

	public override void OnLoad(DynOb ob)
	{
		base.OnLoad(ob);
		// Each saved entry is rebuilt from the SD_Level named by its "sd_level" key, then loaded
		// and appended to random_levels.
		foreach(object sub_level_ob in ob.GetKey_List("random_level"))
		{
				string abbr = ((DynOb)sub_level_ob).GetKey_String("sd_level","");
                LevelData level = SDBase<SD_Level>.dic[abbr].GenLevelDataObj();
                level.LoadOb(((DynOb)sub_level_ob));
				level.cpscript = cp;
                random_levels.Add(level);
		}

	}

}
