// Stands in for the Unity scene, which is not in the project: builds the objects that
// PhotoSortController's fields name, fills the path field and the toggle, and presses a button.
// Usage: dotnet run --project example -- HANDLER FOLDER [rename]
using System;
using UnityEngine;
using UnityEngine.UI;

// Stands in for the button's OnClick. args[0] must match a public parameterless method exactly, or
// GetMethod gives null and Invoke throws.
var controller = new GameObject().AddComponent<PhotoSortController>();
controller.pathInput = new GameObject();
controller.pathInput.AddComponent<InputField>().text = args[1];
controller.renameTog = new GameObject();
controller.renameTog.AddComponent<Toggle>().isOn = args.Length > 2 && args[2] == "rename";
controller.msgText = new GameObject();
controller.msgText.AddComponent<Text>();
typeof(PhotoSortController).GetMethod(args[0]).Invoke(controller, null);
Console.WriteLine(controller.msgText.GetComponent<Text>().text);
