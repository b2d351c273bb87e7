using UnityEngine;
using UnityEngine.UI;

public class ColorFill : MonoBehaviour
{
    // This is a colour-filling behaviour.
    //
    // Starting the process will continuously change the alpha of the target over time.
    // You can set the colour and the target alpha.
    //
    // It is for having a "flash" effect
    Color fillclr;

    float filltime = 0;

    float timer = 0;

    float target = 0;

    float start = 0;

    string message;

    public GameObject MainScript;

    /// <summary>
    /// Setting a colour cancels any fill in progress, since zero fill time stops Update from
    /// animating.
    /// </summary>
    public void SetColor(Color clr)
    {
        fillclr = clr;
        target = clr.a;
        timer = 0;
        filltime = 0;
        GetComponent<Image>().color = fillclr;
    }

    public void SetFill(float target_alpha, float time, string msg)
    {
        filltime = time;
        timer = 0;
        target = target_alpha;
        // The fade starts from the alpha currently shown, not from the colour passed to SetColor.
        start = GetComponent<Image>().color.a;
        message = msg;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // With zero fill time, or once the alpha equals the target, nothing changes and no message
        // is sent.
        if ((GetComponent<Image>().color.a != target) & (filltime > 0))
        {
            timer += Time.deltaTime;
            // Clamping keeps the lerp factor at most 1, so the alpha never overshoots the target.
            if (timer > filltime)
            {
                timer = filltime;
            }

            // Example: fill time 0.5 and timer 0.25 give scale 0.5, halfway from start to
            // target alpha.
            float scale = timer / filltime;
            fillclr.a = Mathf.Lerp(start, target, scale);

            GetComponent<Image>().color = fillclr;
            if (timer >= filltime)
            {
                // The callback fires on the frame the fill completes, with the message given to
                // SetFill.
                MainScript.BroadcastMessage("ColorFiller", message);
            }
        }
    }
}
