using UnityEngine;

/// <summary>
/// Добавляет пробелы в текст. Текст будет с пробелами не только в редакторе, но и в сборке.
/// </summary>
public class AddSpacesToString : MonoBehaviour {

	public tk2dTextMesh mesh;
	public string text = string.Empty;

	void Start()
	{
		mesh = GetComponent<tk2dTextMesh>();
	}

	/// <summary>
	/// text holds the last formatted value, so formatting runs only when the mesh text changes.
	/// </summary>
	void FixedUpdate()
	{
		if(mesh != null && mesh.text != text)
		{
			mesh.text = mesh.text.ToNumberWithSpaces();
			text = mesh.text;
		}
	}
}
