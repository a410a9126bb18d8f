/*
 * Tints UI text vertically, from bottomColor at its lowest vertex to topColor at its highest, and
 * sets up the label on Start. Start does this only when GameControllers.instance exists: it stores
 * the Text colour for ColorChange and replaces the text with the word for the GameObject's name
 * when one is found. When the label sits under a Button, Start also adds a ColorChange to its
 * parent unless one is already there.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;
    public bool pressed;
    public Color startColor, newColor = new Color(0.043137256f, 0.043137256f, 0.043137256f, 1f);

    protected override void Start()
    {
        if (GameControllers.instance)
        {
            startColor = GetComponent<Text>().color;

            string word = GameControllers.instance.GetWordOfCurrentLanguage(name);
            if (word != string.Empty)
            {
                GetComponent<Text>().text = word;
            }

            if (GetComponentInParent<Button>() && !transform.parent.gameObject.GetComponent<ColorChange>())
            {
                transform.parent.gameObject.AddComponent<ColorChange>();
            }
        }
    }

    public override void ModifyMesh(VertexHelper helper)
    {
        // While pressed is set, the mesh keeps the plain Text colour that ColorChange sets.
        if (!IsActive() || helper.currentVertCount == 0 || pressed)
        {
            return;
        }

        List<UIVertex> vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);

        var bottomY = vertices[0].position.y;
        var topY = vertices[0].position.y;

        for (int i = 1; i < vertices.Count; i++)
        {
            var y = vertices[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        var uiElementHeight = topY - bottomY;

        UIVertex vertex = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // The fraction is the vertex's height within the bounds, e.g. bottom -10, top 30 and y
            // 10 give 0.5, halfway between the two colours.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiElementHeight);
            helper.SetUIVertex(vertex, i);
        }
    }
}
