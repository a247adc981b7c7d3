using UnityEngine;

public class LocalizedText : MonoBehaviour {

    public string English;

    // Use this for initialization
    void Awake()
    {
        // Chinese, ChineseSimplified and ChineseTraditional keep the authored text; every other
        // language gets the English string.
        if (!Application.systemLanguage.ToString().StartsWith("Chinese"))
        {
            gameObject.GetComponent<TextMesh>().text = English;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
