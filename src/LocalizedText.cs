using UnityEngine;

public class LocalizedText : MonoBehaviour {

    public string English;

    // Use this for initialization
    void Awake()
    {
        // Only the exact name "Chinese" keeps the authored text; every other language, including
        // the Chinese variants, gets the English string.
        if (Application.systemLanguage.ToString() != "Chinese")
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
