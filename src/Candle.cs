using UnityEngine;

public class Candle : Interactable
{
    public GameObject ps;

    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Finishing shows the flame object.
    /// </summary>
    public override void InteractionFinished()
    {
        base.InteractionFinished();
        ps.SetActive(true);
    }
}
