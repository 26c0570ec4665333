/*
 * Types localized lines into a TextMeshPro label one character at a time and shakes the characters
 * that the source text wraps in ampersands. Start waits for localization before showing the first
 * line. Separately, it fades to another scene 13 seconds later, whichever line is showing.
 * ProcessTextEffects strips the markers and records the shaky indices that ApplyShakeEffect uses
 * every frame.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Dialogue : MonoBehaviour
{
    public TextMeshProUGUI textComponent;
    public List<LocalizedString> localizedLines;
    public float textSpeed = 0.05f;
    public float shakeMagnitude = 2f;
    public SceneFader fader;

    private int index;
    private string processedText;
    private Coroutine typingCoroutine;

    private List<int> shakyCharacterIndices = new List<int>();

    void Start()
    {
        textComponent.text = string.Empty;
        StartCoroutine(WaitForLocalization());
        StartCoroutine(WaitUntilEnd());
    }

    void Update()
    {
        if (shakyCharacterIndices.Count > 0)
        {
            ApplyShakeEffect();
        }
    }

    void StartDialogue()
    {
        index = 0;
        LoadCurrentLine();
    }

    void LoadCurrentLine()
    {
        string raw = localizedLines[index].GetLocalizedString();

        ProcessTextEffects(raw);

        textComponent.text = processedText;
        textComponent.maxVisibleCharacters = 0;

        if (typingCoroutine != null) StopCoroutine(typingCoroutine);
        typingCoroutine = StartCoroutine(TypeLine());
    }

    void ProcessTextEffects(string raw)
    {
        shakyCharacterIndices.Clear();
        string pattern = @"&([^&]*)&";

        int offset = 0; // How many characters have been removed so far
        processedText = raw;

        foreach (Match match in Regex.Matches(raw, pattern))
        {
            // Indices refer to the stripped text: in "a &bc& d" the match at 2 marks 2 and 3,
            // which is where "bc" sits in "a bc d"; each match shifts later positions left by 2.
            int startIndex = match.Index - offset;

            for (int i = 0; i < match.Groups[1].Length; i++)
            {
                shakyCharacterIndices.Add(startIndex + i);
            }

            offset += 2; // &&
        }

        // Removes every ampersand, including any that the pattern did not pair up.
        processedText = raw.Replace("&", "");
    }

    IEnumerator TypeLine()
    {
        textComponent.maxVisibleCharacters = 0;

        // Runs to Length inclusive so the last step reveals the whole line, one more character
        // every textSpeed seconds.
        for (int i = 0; i <= processedText.Length; i++)
        {
            textComponent.maxVisibleCharacters = i;
            yield return new WaitForSeconds(textSpeed);
        }
    }

    void ApplyShakeEffect()
    {
        // Rebuilding the mesh every frame restores the original vertices, so the random offsets do
        // not pile up.
        textComponent.ForceMeshUpdate();
        TMP_TextInfo textInfo = textComponent.textInfo;

        foreach (int index in shakyCharacterIndices)
        {
            if (index < textInfo.characterCount && textInfo.characterInfo[index].isVisible)
            {
                int materialIndex = textInfo.characterInfo[index].materialReferenceIndex;
                int vertexIndex = textInfo.characterInfo[index].vertexIndex;
                Vector3[] vertices = textInfo.meshInfo[materialIndex].vertices;

                Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * shakeMagnitude;
                // All four corners of the character's quad move by the same offset, up to
                // shakeMagnitude on each axis, so the glyph jitters without distorting.
                vertices[vertexIndex] += offset;
                vertices[vertexIndex + 1] += offset;
                vertices[vertexIndex + 2] += offset;
                vertices[vertexIndex + 3] += offset;
            }
        }

        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            textComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);
        }
    }

    void NextLine()
    {
        if (index < localizedLines.Count - 1)
        {
            index++;
            LoadCurrentLine();
        }
        else
        {
            // After the last line, the whole dialogue object is deactivated.
            gameObject.SetActive(false);
        }
    }

    IEnumerator WaitForLocalization()
    {
        yield return LocalizationSettings.InitializationOperation;
        StartDialogue();
    }

    IEnumerator WaitUntilEnd()
    {
        // Fires 13 seconds after Start, regardless of how far the dialogue has got.
        yield return new WaitForSeconds(13f);
        fader.FadeToScene("SampleScene");
    }
}
