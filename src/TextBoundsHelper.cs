/*
 * Static helpers for TextMesh text: measuring rendered width, and wrapping a string to a maximum
 * width and line count by inserting line breaks, hyphens and an ellipsis. GetTextInBounds walks
 * the string once, summing glyph widths from the font scaled by characterSize and the mesh's X
 * scale. It edits the string as it goes and moves the index to match each insertion. Lines break
 * after the last space, or with a hyphen inside a word too long for the line.
 * UndoMultilineTransform strips those inserted breaks so text can be wrapped again.
 */
using UnityEngine;
using System.Text;

public class TextBoundsHelper : MonoBehaviour {
    
    /// <summary>
    /// Rotation is set to identity while the bounds are read, because world-space bounds of a
    /// rotated mesh have a different X size; it is then restored. A null mesh or missing renderer
    /// gives 0.
    /// </summary>
    public static float GetTextMeshWidth(TextMesh textMesh)
    {
        if (textMesh == null)
        {
            return 0;
        }

        Renderer renderer = textMesh.renderer;
        if (renderer != null)
        {
            Quaternion originalRotation = renderer.transform.rotation;
            renderer.transform.rotation = Quaternion.identity;
            float sizeX = textMesh.renderer.bounds.size.x;
            renderer.transform.rotation = originalRotation;

            return sizeX;
        }
        return 0;
    }

    /// <summary>
    /// Drops each hyphen-break pair and turns each space-break pair into one space, so wrapped "a
    /// \nb" becomes "a b"; a manual break not preceded by a space or hyphen stays.
    /// </summary>
    public static string UndoMultilineTransform(string text)
    {
        if (text == null)
        {
            return null;
        }
        //reverse
        text = text.Replace("-\n", string.Empty);
        text = text.Replace(" \n", " ");
        return text;
    }

    public static string GetTextInBounds(TextMesh textMesh, string text, float maxWidth)
    {
        // maxLines -1 means no line limit; the ellipsis is on by default.
        return GetTextInBounds(textMesh, text, maxWidth, -1, true);
    }

    public static string GetTextInBounds(TextMesh textMesh, string text, float maxWidth, int maxLines)
    {
        return GetTextInBounds(textMesh, text, maxWidth, maxLines, true);
    }

    public static string GetTextInBounds(TextMesh textMesh, string text, float maxWidth, int maxLines, bool addElipses)
    {
        //build this up with lines when wrapping has to take place (SB will handle the expansion)
        StringBuilder theString = new StringBuilder(text);
        //furthest right position of the line
        float lineWidth = 0;
        //furthest right position of the new line (measured from where the last space was)
        float newLineWidth = 0;
        //last space character
        int lastSpace = -1;
        CharacterInfo charInfo;
        Font font = textMesh.font;
        //current line
        int currLine = 1;
        //characters on this line
        int charactersOnLine = 0;
        // Per-character width is glyph width times characterSize times 0.1 times X scale, e.g.
        // glyph width 20, characterSize 1 and scale 1 give 2.
        float scaleAdjustFactorX = 0.1f * textMesh.transform.lossyScale.x;

        for (int i = 0; i < theString.Length; i++)
        {
            //do we need elipsis?
            if (currLine > maxLines && maxLines > 0)
            {
                if (addElipses)
                {
                    //overshoot
                    float periodWidth = 0;
                    if (font.GetCharacterInfo('.', out charInfo))
                    {
                        // Room for three periods.
                        periodWidth = charInfo.width * 3 * textMesh.characterSize * scaleAdjustFactorX;
                    }
                    float overshoot = lineWidth + periodWidth - maxWidth;
                    if (overshoot > 0)
                    {
                        // Walks back from i, subtracting glyph widths, until the ellipsis fits and
                        // the current character is not a space; i moves back in step.
                        for (int j = i; j > 0; j--)
                        {
                            if (font.GetCharacterInfo(theString[j], out charInfo))
                            {
                                overshoot -= charInfo.width * textMesh.characterSize * scaleAdjustFactorX;
                            }
                            if (overshoot <= 0 && theString[j] != ' ')
                            {
                                //break at space
                                break;
                            }
                            i--;
                        }
                    }

                    // The dots go just after the last kept character; i += 4 puts the cut after
                    // them, e.g. i 10 inserts at 11 and cuts at 14, keeping indices 0 to 13.
                    theString.Insert(i + 1, "...");
                    i += 4;
                }

                //end this whole analysion, terminate at this point
                return theString.ToString().Substring(0, i);
            }
            //manual line break?
            if (theString[i] == '\n')
            {
                // A manual break starts a fresh line with no width and no break point.
                currLine++;
                lastSpace = -1;
                newLineWidth = lineWidth = 0;
            }
            else
            {
                //Look up the _advance_ to the next character
                if (font.GetCharacterInfo(theString[i], out charInfo))
                {
                    float charWidth = charInfo.width * textMesh.characterSize * scaleAdjustFactorX;
                    lineWidth += charWidth;

                    // newLineWidth grows only after a space, holding the width that would move to
                    // the next line if the break went after that space.
                    if (lastSpace >= 0)
                    {
                        newLineWidth += charWidth;
                    }
                    charactersOnLine++;
                }

                //is this a space?
                if (theString[i] == ' ')
                {
                    lastSpace = i;
                    newLineWidth = 0;
                }

                //did we reach the max width of this line?
                if (lineWidth > maxWidth * 1.000001)
                {
                    currLine++;

                    // Breaks are inserted only within the line limit; past it, the next
                    // iteration's ellipsis branch ends the text.
                    if (currLine <= maxLines || maxLines < 0)
                    {

                        // The break goes right after the last space, the trailing word's width
                        // carries over to the new line, and i shifts by one to stay on the same
                        // character.
                        if (lastSpace > -1)
                        {
                            //END LINE: add the new lines width to the line for the next iteration
                            lineWidth = newLineWidth;
                            newLineWidth = 0;

                            //Add number of characters on this line
                            charactersOnLine = i - lastSpace;

                            //Instert the new line straight after the space
                            theString.Insert(lastSpace + 1, '\n');
                            i++;
                        }
                        //word is too long
                        else
                        {
                            // No space on this line: backtrack until the word plus a hyphen fits,
                            // stopping at a manual break or when only one character would remain.
                            if (i > 0)
                            {
                                //hypen width
                                float hypenWidth = 0;
                                if (font.GetCharacterInfo('-', out charInfo))
                                {
                                    hypenWidth = charInfo.width * textMesh.characterSize * scaleAdjustFactorX;
                                }
                                //overshoot
                                float overshoot = lineWidth + hypenWidth - maxWidth;
                                //backtrack until the line fits
                                if (overshoot > 0)
                                {
                                    for (int j = i; j > 0; j--)
                                    {
                                        //manual line breaks save the day!
                                        if (theString[j] == '\n' || charactersOnLine <= 1)
                                        {
                                            break;
                                        }
                                        if (font.GetCharacterInfo(theString[j], out charInfo))
                                        {
                                            overshoot -= charInfo.width * textMesh.characterSize * scaleAdjustFactorX;
                                        }
                                        charactersOnLine--;
                                        //do we have at least 2 letters left?
                                        if (charactersOnLine <= 1)
                                        {
                                            break;
                                        }
                                        if (overshoot <= 0)
                                        {
                                            break;
                                        }
                                        i--;
                                    }
                                }
                            }

                            // One character or fewer cannot be split, so wrapping stops and the
                            // text is returned as built so far.
                            if (charactersOnLine <= 1)
                            {
                                Debug.LogWarning("Width to small. Aborting...", textMesh.gameObject);
                                return theString.ToString();
                            }
                            // Inserts the hyphen and break after the character at i and leaves i
                            // on the break, so the loop continues with the next character;
                            // characters backtracked over are measured again on the new line.
                            i++;
                            theString.Insert(i, "-\n");
                            i++;
                            lineWidth = 0;
                            charactersOnLine = 0;
                        }
                        // Any earlier space belongs to the finished line, so it cannot be a break
                        // point for the next one.
                        lastSpace = -1;
                    }
                }
            }
        }

        return theString.ToString();
    }
}
