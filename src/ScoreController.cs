/*
 * Places boxCount checkpoint prefabs along a curve, the i-th at distance i × gap and facing back
 * along the tangent. Their TextMesh labels are kept in scoreData, in slot i-1 for checkpoint i.
 * StartFrom and the int Start overload rewrite the labels, and Unity only calls the parameterless
 * Start.
 */
using UnityEngine;
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;

public class ScoreController : MonoBehaviour
{
    public GameObject number;
    public BGCurve curve;
    public bool generate = false;
    public int boxCount;
    public int gap;

    private BGCcMath bgMath;
    private TextMesh[] scoreData;

    void Start()
    {
        scoreData = new TextMesh[boxCount];
        bgMath = curve.GetComponent<BGCcMath>();
        GenerateScoreNumber();
    }

    void Update()
    {
        if (generate)
        {
            GenerateScoreNumber();
            generate = false;
        }
    }

    void GenerateScoreNumber()
    {
        // Setting generate in the Inspector builds another set and overwrites scoreData.
        for (int i = 1; i <= boxCount; i++)
        {
            Vector3 bgPosition = bgMath.CalcByDistance(BGCurveBaseMath.Field.Position, i * gap);
            Vector3 bgTangent = bgMath.CalcTangentByDistance(i * gap);
            GameObject checkpoint = Instantiate(number, bgPosition, Quaternion.LookRotation(-bgTangent), this.transform);
            checkpoint.GetComponent<ScoreTextLook>().position = i;
            checkpoint.transform.GetChild(0).GetComponent<TextMesh>().text = i.ToString();
            scoreData[i - 1] = checkpoint.transform.GetChild(0).GetComponent<TextMesh>();
        }
    }

    /// <summary>
    /// scoreData[index] is checkpoint index+1, so StartFrom(12) makes checkpoint 13 read 1; earlier
    /// labels keep their text.
    /// </summary>
    public void StartFrom(int index)
    {
        int score = 1;
        for (int i = index; i < scoreData.Length; i++)
        {
            scoreData[i].text = score.ToString();
            score++;
        }
    }

    public void Start(int value)
    {
        for (int i = 0; i < scoreData.Length; i++)
        {
            scoreData[i].text = (value++).ToString();
        }
    }

    /// <summary>
    /// Returns the checkpoint root for slot index, or null once its label object has been
    /// destroyed. Out-of-range indices throw.
    /// </summary>
    public GameObject GetObjectRotationAt(int index)
    {
        if(scoreData[index] == null)
        {
            return null;
        }

        return scoreData[index].transform.parent.gameObject;
    }
}
