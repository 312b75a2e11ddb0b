/*
 * Loading screen shown before a fight. Awake looks up an optional "mes" label and "bar" tween by
 * name. updateUI restarts the bar tween and shows a random tip taken from the comma-separated p4
 * field of common config 10.
 */
using UnityEngine;

public class FIghtPreLoading : MonoBehaviour
{
    private UILabel mes;
    private TweenProgressBar bar;

    void Awake()
    {
        mes = TransformUtil.tryGetCompoent<UILabel>(transform, "mes");
        bar = TransformUtil.tryGetCompoent<TweenProgressBar>(transform, "bar");
    }

    public void updateUI()
    {
        if (bar)
        {
            bar.ResetToBeginning();
            bar.Play();
        }

        CommonConfig config = GameData.instance.configData.getCommonConfig(10);
        // A tip is only shown when the config exists and the bar was found. Tips are split on
        // commas and one is picked at random.
        if (config != null && bar != null)
        {
            string[] beans = config.p4.Split(',');
            mes.text = CollectionUtil.getRandomItem(beans);
        }

    }

    public void setProcess(int pp)
    {
    }
}
