/*
 * Map generator panel for the editor. Start creates buttons, input fields and a dropdown under
 * con_btns, each wired to a setting or a step of the shared MapGen, and after each generation step
 * the editor reloads gen.design to show the result. gen.design is kept pointing at the editor's
 * current design, including after a new design is created. Inputs only change generator settings,
 * and nothing regenerates until a button is pressed. Pressing M toggles is_show, and Update slides
 * the panel accordingly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class UI_MapGen : MonoBehaviour
{
    [HideInInspector]
    public MapGen gen = new MapGen();
    public Transform con_btns;
    public MapEd map_ed;
    public GameObject btn_prefab, input_prefab, dropdown_prefab;
    public bool is_show = false;

    UI_MapEd_InputField input_seed;

    void Start()
    {
        gen.design = map_ed.cur_mapDesign;
        // Rebinding on every new design makes generation write into whatever design the editor
        // currently holds.
        map_ed.EVENT_NEW_DESIGN += () => {
            gen.design = map_ed.cur_mapDesign;
        };
        // The seed field's own end-edit handler does nothing; the seed buttons read its text when
        // they are pressed.
        input_seed = CreateInputField("指定种子", "", (input) => {

        });
        CreateBtn("使用种子生成", () => {
            int seed = 0;
            // If the text does not parse, TryParse leaves seed at 0, so an empty field generates
            // with seed 0.
            int.TryParse(input_seed.input_field.text, out seed);

            gen.GenMap_Assault(seed);
            map_ed.Load(gen.design);
        });
        CreateBtn("随机生成", () => {
            // The random seed is written back into the field, so the same map can be rebuilt with
            // the seed button.
            int seed = Random.Range(int.MinValue, int.MaxValue);
            input_seed.input_field.text = seed.ToString();

            gen.GenMap_Assault(seed);
            map_ed.Load(gen.design);
        });

        CreateBtn("随机新生成", () => {
            int seed = Random.Range(int.MinValue, int.MaxValue);
            input_seed.input_field.text = seed.ToString();

            // Same as the previous button, but it uses the standard assault generator.
            gen.GenMap_StandardAssault(seed);
            map_ed.Load(gen.design);
        });
        CreateBtn("清空地图", () => {
            gen.Reset();
            map_ed.Load(gen.design);
        });
        // Only this node step resets first. The link, specialize, path and terrain buttons act on
        // whatever state gen already holds.
        CreateBtn("生成节点", () => {
            gen.Reset();
            gen.GenBaseNodes();
            map_ed.Load(gen.design);
        });
        CreateBtn("连接节点", () => {
            gen.LinkNodes();
            map_ed.Load(gen.design);
        });
        CreateBtn("特殊化节点", () => {
            // Gives each point type a count: 2 for X_RES and X_REWARD, 1 for X_EVENT and X_BOSS.
            Dictionary<MapEdPointType, int> specialize_types = new Dictionary<MapEdPointType, int>();
            specialize_types.Add(MapEdPointType.X_RES, 2);
            specialize_types.Add(MapEdPointType.X_REWARD, 2);
            specialize_types.Add(MapEdPointType.X_EVENT, 1);
            specialize_types.Add(MapEdPointType.X_BOSS, 1);
            gen.SpecializeNodes(specialize_types);
            map_ed.Load(gen.design);
        });
		CreateBtn("连接并特殊化节点(新)", () =>
		{
			// This variant also requests DROP and X_MONSTER points, and it links and specializes
			// in a single scan call.
			Dictionary<MapEdPointType, int> specialize_types = new Dictionary<MapEdPointType, int>();
			specialize_types.Add(MapEdPointType.X_RES, 2);
			specialize_types.Add(MapEdPointType.X_REWARD, 2);
			specialize_types.Add(MapEdPointType.DROP, 2);
			specialize_types.Add(MapEdPointType.X_EVENT, 1);
			specialize_types.Add(MapEdPointType.X_BOSS, 1);
			specialize_types.Add(MapEdPointType.X_MONSTER, 3);
			gen.Scan_LinkAndSpecializeNodes(specialize_types);
			map_ed.Load(gen.design);
		});
        CreateBtn("生成道路", () => {
            gen.GenPath();
            map_ed.Load(gen.design);
        });
        CreateBtn("生成地形", () => {
            gen.GenTerrain();
            map_ed.Load(gen.design);
        });

        // The displayed default does not set gen.node_count; the value changes only when an edit
        // ends.
        CreateInputField("节点数量", 14.ToString(), (input) => {
            int t = int.Parse(input);
            gen.node_count = t;
        });
        CreateInputField("节点间距", 18.ToString(), (input) => {
            int t = int.Parse(input);
            gen.min_distance = t;
        });
        CreateInputField("连接上限", 4.ToString(), (input) => {
            int t = int.Parse(input);
            gen.max_connect = t;
        });
        CreateInputField("最小角度", 30.ToString(), (input) => {
            int t = int.Parse(input);
            gen.min_angle = t;
        });
        CreateInputField("节点大小", 7.ToString(), (input) => {
            // float.Parse uses the current culture, so the accepted decimal separator depends on
            // the system locale.
            float t = float.Parse(input);
            gen.land_size = t;
        });
        CreateInputField("道路大小", 3.ToString(), (input) => {
            float t = (float)float.Parse(input);
            gen.path_width = t;
        });
        CreateBtn("设置颜色", () => {
            // The picker opens with the current mask color. On a pick, the mask is regenerated and
            // sent straight to the terrain renderer without a full map reload.
            SingletonCMN<UI_Manager>.self.GetWindow<ISLED_POP_COLOR_SEL>("MapEd_pop_color_sel", false).Show(gen.color_of_mask, value =>
            {
                gen.color_of_mask = value;
                gen.GenColorMask();
                MapEd.self.terrain_render.SetColorMask(gen.design.dic_color_terrain, gen.design.map_size_x, gen.design.map_size_y, MapFlipStrategy.NONE);
            });
        });
        CreateInputField("精细度", 2.ToString(), (input) => {
            int t = int.Parse(input);
            gen.color_accuracy = t;
        });
        CreateInputField("边缘模糊", 2.ToString(), (input) => {
            int t = int.Parse(input);
            gen.color_size = t;
        });
        CreateDropDown("纹理集合", new List<string>() {
            "荒原(地面)",
            "荒原(深渊)",
            "荒原(酸水)",
            "熔岩",
            "机械",
        }, (selection)=> {
            // Each index sets all four texture keys, except that index 1 leaves tex_void empty.
            // This runs only from onValueChanged, so choosing the entry that is already selected
            // changes nothing in gen.
            switch (selection)
            {
                case 0:
                    gen.tex_ground = "G_PLAIN";
                    gen.tex_path   = "G_PLAIN_ROAD";
                    gen.tex_moutain = "W_ROCK";
                    gen.tex_void   = "V_PLAIN";
                    break;
                case 1:
                    gen.tex_ground = "G_PLAIN";
                    gen.tex_path = "G_PLAIN_ROAD";
                    gen.tex_moutain = "W_ROCK";
                    gen.tex_void = "";
                    break;
                case 2:
                    gen.tex_ground = "G_PLAIN";
                    gen.tex_path = "G_PLAIN_ROAD";
                    gen.tex_moutain = "W_ROCK";
                    gen.tex_void = "V_ACID";
                    break;
                case 3:
                    gen.tex_ground = "G_DIRT";
                    gen.tex_path = "G_ROCK";
                    gen.tex_moutain = "W_ROCK_BLACK";
                    gen.tex_void = "V_LAVA";
                    break;
                case 4:
                    gen.tex_ground = "G_MACH";
                    gen.tex_path = "G_HUMAN_A";
                    gen.tex_moutain = "W_MACHINE";
                    gen.tex_void = "V_MACH";
                    break;
            }
        });
    }

    public void CreateBtn(string text, UnityAction onclick) 
    {
        // Each control is added under con_btns in the order Start creates it.
        GameObject go = GameObject.Instantiate(btn_prefab, con_btns);
        go.GetComponentInChildren<TextMeshProUGUI>().text = text;
        go.GetComponent<Button>().onClick.AddListener(onclick);
    }

    public UI_MapEd_InputField CreateInputField(string lable, string text, UnityAction<string> edit_end) 
    { 
        GameObject go = GameObject.Instantiate(input_prefab, con_btns);
        UI_MapEd_InputField ui_input = go.GetComponent<UI_MapEd_InputField>();
        // The component is returned so that callers can read its field later, as the seed buttons
        // do.
        ui_input.Render(lable, text, edit_end);
        return ui_input;
    }

    public void CreateDropDown(string default_lable, List<string> options, UnityAction<int> selection)
    {
        GameObject go = GameObject.Instantiate(dropdown_prefab, con_btns);
        TMP_Dropdown drop_down = go.GetComponent<TMP_Dropdown>();

        drop_down.captionText.text = default_lable;

        List<TMP_Dropdown.OptionData> options_data = new List<TMP_Dropdown.OptionData>();
        foreach(string s in options)
        {
            options_data.Add(new TMP_Dropdown.OptionData(s));
        }
        drop_down.options = options_data;

        drop_down.onValueChanged.AddListener(selection);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M)) {
            is_show = !is_show;
        }

        RectTransform rt = this.transform as RectTransform;
        Vector2 anchored_position = rt.anchoredPosition;
        // The panel moves half the remaining distance each frame toward 0 (shown) or its own width
        // (hidden). With a width of 300 that is 300, 150, 75, so the speed depends on frame rate.
        rt.anchoredPosition = Vector2.Lerp(anchored_position, new Vector2(is_show?0:rt.rect.width, anchored_position.y), 0.5f);
    }
}
