/*
 * Snapshot tool for units and effects. It spawns a unit's animation model or a Resources prefab
 * and keeps each one in objects so they can be destroyed together. It renders cam into a square
 * texture and saves it as a PNG under the data path's UnitSnapShot folder. Other buttons resize
 * the capture, empty that folder and change Time.timeScale to pause or change speed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;

public class UNIT_PHOTO : MonoBehaviour {

    public TMP_InputField txt_load_name, txt_save_name;
    public Camera cam;
    public int resWidth = 200;
    public int resHeight = 200;
    public float res_size_scale = 1;
    public Image img_center;

    void Start() {
        SingletonCMN<GlobalSD>.self.Touch();
    }

    public void OnBtn_ClearObjects() {
        foreach (GameObject go in objects)
        {
            Object.Destroy(go);
        }
        objects.Clear();
    }

    public void OnBtn_LoadUnit() {
        string _name = txt_load_name.text;
        // Unknown unit names are ignored silently.
        if (!SD_UNIT.Has(_name)) return;
        SD_UNIT sd = SD_UNIT.dic[_name];

        string ani_key = sd.model;
        // When an SD_Model exists, its model_path is used as the key, falling back to model_path_2
        // if no animation is registered for it. Otherwise sd.model itself is the key.
        if (SD_Model.Has(sd.model))
        {
            var sd_model = SD_Model.dic[sd.model];
            ani_key = sd_model.model_path;
            if (!SingletonCMN<UnitResManager>.self.HasAni(ani_key)) ani_key = sd_model.model_path_2;
        }

        GameObject ani_root_go = GameObject.Instantiate(SingletonCMN<UnitResManager>.self.AcquireAniRes(ani_key).ANI.gameObject, this.transform);
        ani_root_go.transform.localPosition = new Vector3(0, 0, 0);
        ani_root_go.transform.localScale = Vector3.one * sd.model_scale;
        Animator ani = ani_root_go.GetComponentInChildren<Animator>();
        if (ani != null)
        {
            ani.SetTrigger("show");
            // Parameters are set only if the controller defines them; Unity warns when a missing
            // one is set.
            if (hasParameter(ani, "general_speed")) ani.SetFloat("general_speed", 1);
            if (hasParameter(ani, "attack_speed")) ani.SetFloat("attack_speed", 1);
            if (hasParameter(ani, "move_speed")) ani.SetFloat("move_speed", sd.mov_speed);
            if (hasParameter(ani, "facing"))
            {
                ani.SetFloat("facing", 0.5f);
                ani.SetFloat("facing_atk", 0.5f);
            }
        }

        this.objects.Add(ani_root_go);
    }


    public void OnBtn_LoadVFX()
    {
        // The load name is used as a Resources path, and unlike units the effect is not parented
        // to this object.
        var go = Instantiate(Resources.Load<GameObject>(txt_load_name.text));
        go.transform.localPosition = new Vector3(0, 0, 0);
        var ve = go.GetComponentInChildren<VEffect>();
        if (ve) ve.Play();
        this.objects.Add(go);
    }


    bool hasParameter(Animator ani, string name)
    {
        return ani.parameters.Any(param => param.name == name);
    }

    public void OnBtn_TakeCamera()
    {
        // Renders once into a temporary target at the current resolution with a 32-bit depth
        // buffer and copies it into a CPU texture through RenderTexture.active. Both are then
        // reset so later rendering and reads are unaffected.
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 32);
        cam.targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGBA32, false);
        cam.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        cam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();

        if (!Directory.Exists(Application.dataPath + "/UnitSnapShot/"))
        {
            Directory.CreateDirectory(Application.dataPath + "/UnitSnapShot/");
        }

        // An existing file with the same save name is overwritten.
        string filename = string.Format("{0}/UnitSnapShot/{1}.png", Application.dataPath, txt_save_name.text);
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
    }

    public void OnBtn_Canvas_Bigger()
    {
        res_size_scale += 0.1f;
        // Capture size scales from a base of 200, so a scale of 1.3 gives 260x260, and the center
        // image is scaled by the same factor.
        resWidth = resHeight = (int)(200 * res_size_scale);

        img_center.transform.localScale = Vector3.one * res_size_scale;
    }


    public void OnBtn_Canvas_Smaller()
    {
        res_size_scale -= 0.1f;
        resWidth = resHeight = (int)(200 * res_size_scale);

        img_center.transform.localScale = Vector3.one * res_size_scale;
    }

    public void OnBtn_ClearFolder()
    {
        string dir = string.Format("{0}/UnitSnapShot/",Application.dataPath);
        DirectoryInfo dirInfo = new DirectoryInfo(dir);
        int delete_count = 0;
        // Only files directly inside the folder are deleted and counted.
        foreach (FileInfo info in dirInfo.GetFiles()) {
            info.Delete();

            delete_count++;
        }
        Debug.Log(string.Format("{0} Files Cleared at {1} ", delete_count , dir));
    }

    public List<GameObject> objects = new List<GameObject>();

    public float speed = 1;
    public bool paused = false;
    public TextMeshProUGUI txt_speed;

    public void OnBtn_Pause() {
        paused = !paused;
        // Unpausing restores the stored speed, not 1.
        Time.timeScale = paused ? 0 : speed;
        // The "%" format multiplies by 100, so a scale of 1 shows 100.00%.
        txt_speed.text = Time.timeScale.ToString("00.00%");
    }
    public void OnBtn_Faster() {
        // Speed compounds, so two presses give 1.69. Pressing also resumes from pause.
        speed *= 1.3f;
        paused = false;
        Time.timeScale = speed;
        txt_speed.text = Time.timeScale.ToString("00.00%");
    }
    public void OnBtn_Slower() {
        speed *= 0.7f;
        paused = false;
        Time.timeScale = speed;
        txt_speed.text = Time.timeScale.ToString("00.00%");
    }

    public void OnBtn_Reset() {
        speed = 1;
        paused = false;
        Time.timeScale = speed;
        txt_speed.text = Time.timeScale.ToString("00.00%");
    }

}
