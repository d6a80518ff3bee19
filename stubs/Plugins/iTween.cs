// Stands in for iTween, the tweening library: a small working replacement of Hash and MoveTo with
// the keys the game passes ("time", "position", "oncomplete", "oncompletetarget").
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 m_from;
    private Vector3 m_to;
    private float m_time;
    private float m_elapsed;
    private string m_oncomplete;
    private GameObject m_target;

    /// <summary>Pairs of key and value.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>
    /// Moves the object to "position" over "time" seconds, then calls "oncomplete" on
    /// "oncompletetarget" (the moved object when none is given).
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_from = target.transform.position;
        tween.m_to = (Vector3)args["position"];
        tween.m_time = args.ContainsKey("time") ? (float)args["time"] : 1f;
        tween.m_oncomplete = args["oncomplete"] as string;
        tween.m_target = args["oncompletetarget"] as GameObject ?? target;
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        float t = m_time > 0 && m_elapsed < m_time ? m_elapsed / m_time : 1f;
        transform.position = m_from + new Vector3((m_to.x - m_from.x) * t, (m_to.y - m_from.y) * t, (m_to.z - m_from.z) * t);
        if (t < 1f)
            return;
        Destroy(this);
        if (m_oncomplete != null)
            m_target.SendMessage(m_oncomplete);
    }
}
