/*
 * Tracks one achievement against its saved record. Init binds events only while the achievement is
 * incomplete, and subclass handlers raise progress and call CheckAndComplete. Complete marks it
 * done, unbinds the events and shows the popup.
 */
using UnityEngine;


public class Achievement
{
    public SD_Ach sd;
    public int req_num;

    public SaveData_ACH save_data { get { return SingletonCMN<GlobalObject>.self.AcquireData_ACH(sd.name); } }

    public virtual void Init()
    {
        if (!save_data.completed) {
            BindEvent();
        }
        // The required count comes from the definition's "num" field and defaults to 1.
        req_num = sd.main.GetAsInt("num", 1);
    }

    public void Complete()
    {
        save_data.completed = true;
        SingletonCMN<TAManager>.self.AchGet(sd);
        UnBindEvent();
        SingletonCMN<UI_Manager>.self.popup_ach.SetData(this);
        SingletonCMN<UI_Manager>.self.popup_ach.Show(true);
    }

    public virtual void BindEvent()
    {

    }

    public virtual void UnBindEvent()
    {

    }

    public void CheckAndComplete()
    {
        if (this.Check()) this.Complete();
    }

    public bool Check()
    {
        if(save_data.completed) return true;
        else if(save_data.progress >= req_num) return true;
        return false;
    }
}
