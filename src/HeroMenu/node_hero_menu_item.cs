/*
 * Models the entries of a hero menu. Init reads each entry's price, cooldown and flags from its
 * menu item definition. The shared Call path spawns the optional effect, deducts metal, tells the
 * owning menu about the purchase and records the use time. Subclasses then add their own result:
 * granting or instantly using a command, adding a global effect, buying a node reward, starting a
 * building, or transforming the node's core unit. RenderBTN and RenderInfo show or hide a button
 * and write cost and cooldown onto it, and CanAfford decides whether the icon is lit or dark.
 */
using System;
using UnityEngine;

    public class HeroMenuItem
    {
        public HeroMenu menu;
        public SD_Hero_Menu_Item sd;
        public float metal_cost;

        public bool close;
        public bool remove;
        public bool show_next;
        public bool is_show = true;
        public string vfx;
        public float last_use_time;
        public float cd;
        public string switch_to;
        public string req_unit; //一个物品需要选中的单位

        public virtual void Init(SD_Hero_Menu_Item item)
        {
            sd = item;

            metal_cost = item.metal_cost;
            if (item.main != null)
            {
                this.close = item.main.GetAsBool("close");
                this.remove = item.main.GetAsBool("remove");
                this.cd = item.main.GetAsFloat("cd");
                vfx = item.main.GetAsString("vfx");
                switch_to = item.main.GetAsString("switch_to");
                req_unit = item.main.GetAsString("req_unit");
                is_show = item.main.GetAsBool("show", true);
                show_next = item.main.GetAsBool("show_next");

            }
            // Setting the last use to minus the cooldown makes the item usable at once. For
            // example, with cd 5, last_use_time is -5, so at played_time 0 the elapsed 5 is not
            // less than cd.
            this.last_use_time = -cd;
        }

        public virtual bool CanAfford()
        {
            // Refused when metal is short, or, for a positive cooldown, when less than cd of
            // played time has passed since the last use. For example, cd 10 with the last use at
            // 30 is refused until played_time reaches 40.
            if (STG.self.metal < metal_cost)
            {
                return false;
            }
            if (cd > 0f && STG.self.played_time - last_use_time < cd)
            {
                return false;
            }
            return true;
        }

        public virtual void DoCost()
        {
            STG.self.metal -= metal_cost;
        }

        /// <summary>
        /// Call does not check CanAfford itself; it deducts the cost whatever the current metal is.
        /// </summary>
        public virtual void Call()
        {
            if (!string.IsNullOrEmpty(vfx))
            {
                VEffect.CreateAtPos(vfx, menu.node.pos.toVector());
            }

            // Subclasses run base.Call first, so the cost, the menu notification and the cooldown
            // stamp all happen before their own effect.
            DoCost();
            menu.OnItemBuy(this);
            last_use_time = STG.self.played_time;
        }

        public void RenderInfo(CMN_BTN btn)
        {
            string cost_str = "";

            // Only a positive cost produces text. It is red when the player's metal is below the
            // price and in the metal style otherwise, and it is rounded to a whole number, so 12.6
            // shows as 13.
            if (metal_cost > 0f)
            {
                if (cost_str != "")
                {
                    cost_str += "\n";
                }
                if (STG.self.metal < metal_cost)
                {
                    cost_str += ConstData.Wrap_Red(ConstData.ICON_METAL + metal_cost.ToString("0"));
                }
                else
                {
                    cost_str += ConstData.Wrap_Metal(ConstData.ICON_METAL + metal_cost.ToString("0"));
                }
            }


            if (btn is CMD_BTN)
            {
                CMD_BTN cmdbtn = btn as CMD_BTN;

                if (cd > 0f)
                {
                    // Shows the share of the cooldown still left. With cd 10 and 4 elapsed, the
                    // fill is 1 - 0.4 = 0.6, and the clamp keeps it at 0 once cd has passed.
                    cmdbtn.btn_renderer.SetMainBar(1f - Mathf.Clamp01((STG.self.played_time - last_use_time) / cd));
                }

                cmdbtn.btn_renderer.SetBotText(cost_str);


                if (CanAfford())
                {
                    cmdbtn.LightIcon();
                }
                else
                {
                    cmdbtn.DarkIcon();
                }
            }
            else if (btn is UI_HeroMenu_ItemBtn)
            {
                (btn as UI_HeroMenu_ItemBtn).SetText(sd.title + cost_str);
            }

        }

        public virtual void RenderBTN(CMN_BTN btn)
        {
            // Because && binds tighter than ||, the button shows when it is flagged visible and
            // needs no unit, or when the node's core unit name equals req_unit whatever the show
            // flag says.
            if (is_show && string.IsNullOrEmpty(req_unit) || menu.node.core_unit.sd.name == req_unit)
            {
                btn.gameObject.SetActive(true);
                btn.Render();
                RenderInfo(btn);
            }
            else
            {
                btn.gameObject.SetActive(false);
            }
            // The select handler is reassigned on every render, so a click reports this item to
            // whichever hero menu is active at that moment.
            btn.Event_Select = (cmn_btn) =>
            {
                STG.self.ui.heromenu_manager.cur_active_menu?.OnItemSelected(this);
            };
        }
    }

    public class HeroMenuItem_BUY_CMD : HeroMenuItem
    {
        public SD_Cmd sd_cmd;
        public bool instant_use;

        protected EqCmd cmd;
        /// <summary>
        /// Creates the command once and reuses it afterwards. Creating it also registers it under
        /// TECH_PS, and its purpose depends on instant_use.
        /// </summary>
        public EqCmd AcquireCMD()
        {
            if (cmd == null)
            {
                cmd = EqCmd.CreateFromEqSD(sd_cmd, instant_use ? CmdPurpose.SHOP_CARD : CmdPurpose.CREATE_HERO_CARD);
                STG.self.AddCmdByCategory(cmd, CMD_CATEGORY.TECH_PS, true);
            }
            return cmd;
        }
        public override bool CanAfford()
        {
            if (!base.CanAfford())
            {
                return false;
            }
            // Items kept for the hero also need the stage's temporary hero to be able to equip the
            // command; instant items skip this check.
            if (!instant_use)
            {
                if (!STG.level_data.temp_hero.CanEquipItem(sd_cmd))
                {
                    return false;
                }
            }

            return true;
        }
        public override void Init(SD_Hero_Menu_Item item)
        {
            base.Init(item);

            metal_cost = item.metal_cost;
            cd = item.main.GetAsFloat("cd");

            last_use_time = -cd;
            // Resolves the command definition named by the menu item and passes it to the SD_Cmd
            // overload, which also reads the instant flag.
            Init(SDBase<SD_Cmd>.dic[sd.cmd]);
        }

        public virtual void Init(SD_Cmd cmd)
        {
            sd_cmd = cmd;

            // instant_use keeps its current value when the definition has no instant key.
            if (sd != null && sd.main.Has("instant"))
            {
                instant_use = sd.main.GetAsBool("instant");
            }
        }
        public override void Call()
        {
            base.Call();

            EqCmd cmd = AcquireCMD();
            SingletonCMN<TAManager>.self.ItemEvent(TAManager.ITEM_GET_ACTION.BUY, cmd);

            // A kept command joins the item category and an icon flies from the node. An instant
            // one has its pop cost set to 0 and is used at once at the node's world position.
            if (!instant_use)
            {
                STG.self.AddCmdByCategory(cmd, CMD_CATEGORY.ITEM);
                STG.self.ui.fly_icon.DoFlyIcon(new Item(sd_cmd), menu.node.pos.toVector3());
            }
            else
            {
                cmd.pop_cost.SetDefaultValue(0);
                STG.self.InstantUseCmd(cmd, STG.toWP(menu.node.pos));
            }
        }

        public override void RenderBTN(CMN_BTN btn)
        {
            btn.SetData(sd_cmd);
            base.RenderBTN(btn);
        }
    }

    public class HeroMenuItem_GLOBAL_EFFECT : HeroMenuItem
    {
        string effectName;
        float time;
        int layer;

        public override void Init(SD_Hero_Menu_Item item)
        {
            base.Init(item);

            // The effect name is the main entry's own value; time falls back to -1 and layer to 0
            // when they are absent.
            this.effectName = sd.main.object_value;
            this.time = sd.main.GetAsFloat("time", -1f);
            this.layer = sd.main.GetAsInt("layer", 0);
        }

        public override void Call()
        {
            base.Call();
            SD_Effect sd_effect = null;
            if (SDBase<SD_Effect>.dic.ContainsKey(effectName))
            {
                sd_effect = SDBase<SD_Effect>.dic[effectName];
            }
            else
            {
                Debug.LogError("WEAPON FAILED TO GET Effect:" + this.effectName);
                return;
            }

            // A nonzero layer adds the effect on that layer and ignores time; layer 0 adds it with
            // the configured time.
            if (this.layer != 0)
            {
                STG.level_data.cpscript.effect_host.AddEffect_Layer(sd_effect, this.layer);
                return;
            }

            STG.level_data.cpscript.effect_host.AddEffect(sd_effect, this.time);

        }
    }

    public class HeroMenuItem_BUY_REWARD : HeroMenuItem
    {
        public override void Call()
        {
            base.Call();
            (menu.node as Node_Reward_Buy).BuyReward();
        }
    }

    public class HeroMenuItem_BUILD_BD : HeroMenuItem
    {
        string sd_cmd;
        STG_Unit bd;
        public System.Action<STG_Unit> EVENT_BD_START;
        public System.Action<STG_Unit> EVENT_BD_END;
        public override void Init(SD_Hero_Menu_Item item)
        {
            base.Init(item);

            sd_cmd = sd.main.GetAsString("sd");
        }

        public override void Call()
        {
            base.Call();
            // The start event fires after BuildBDWithProcess returns, with its returned unit. The
            // end event fires from the callback, which also stores the unit it receives.
            bd = STG.self.BuildBDWithProcess(sd_cmd, menu.node.pos, Fraction.PLAYER, callback: (u =>
            {
                this.bd = u;
                OnBDBuildEnd(bd);
            }));
            OnBDBuildStart(bd);
        }

        void OnBDBuildStart(STG_Unit target)
        {
            EVENT_BD_START?.Invoke(target);
        }

        void OnBDBuildEnd(STG_Unit target)
        {
            EVENT_BD_END?.Invoke(target);
        }

    }

    public class HeroMenuItem_TRANSFORM : HeroMenuItem
    {
        string target_sd;
        public override void Init(SD_Hero_Menu_Item item)
        {
            base.Init(item);
            target_sd = sd.main.object_value;
        }

        public override void Call()
        {
            base.Call();
            menu.node.core_unit.Transform(SDBase<SD_UNIT>.dic[target_sd]);
            // The fraction changes only when the item names one, with the current fraction as the
            // default. SELF_FRACTION_CHANGE then tells listeners about the new side.
            if (sd.main.Has("fraction"))
            {
                menu.node.core_unit.fraction = sd.main.GetAsEnum("fraction", menu.node.core_unit.fraction);
                menu.node.core_unit.SELF_FRACTION_CHANGE?.Invoke(menu.node.core_unit);
            }
        }
    }
