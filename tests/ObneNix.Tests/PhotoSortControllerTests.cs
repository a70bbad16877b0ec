/*
 * Tests drive PhotoSortController through its public handlers against a real temporary folder,
 * with stub UI components standing in for the scene. xUnit builds a new instance for every test,
 * so each one gets its own empty folder and controller, and Dispose removes the folder afterwards.
 * Files are given explicit last-write times, which decide the date folders the sorts write to.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotoSortControllerTests : IDisposable
{
    static readonly DateTime Day = new DateTime(2024, 5, 6, 12, 0, 0);
    /// <summary>
    /// A unique new folder per instance, so tests never see each other's files.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly PhotoSortController controller = new GameObject().AddComponent<PhotoSortController>();

    public PhotoSortControllerTests()
    {
        controller.pathInput = new GameObject();
        controller.pathInput.AddComponent<InputField>().text = folder;
        controller.renameTog = new GameObject();
        // The toggle starts with isOn false, so sorts keep the original file names unless a test
        // switches it on.
        controller.renameTog.AddComponent<Toggle>();
        controller.msgText = new GameObject();
        controller.msgText.AddComponent<Text>();
    }

    /// <summary>
    /// Recursive, because the sorts leave date and duplicate subfolders behind.
    /// </summary>
    public void Dispose() => Directory.Delete(folder, true);

    string Write(string name, string content, DateTime writeTime)
    {
        string path = Path.Combine(folder, name);
        File.WriteAllText(path, content);
        File.SetLastWriteTime(path, writeTime);
        return path;
    }

    [Theory]
    [InlineData("sortByYear", "2023", "2024")]
    [InlineData("sortByMonty", "202312", "202401")]
    [InlineData("sortByDay", "20231231", "20240102")]
    public void SortCopiesEachFileIntoTheFolderOfItsDate(string handler, string first, string second)
    {
        Write("a.jpg", "a", new DateTime(2023, 12, 31, 12, 0, 0));
        Write("b.png", "b", new DateTime(2024, 1, 2, 12, 0, 0));
        // The handler is looked up by name and invoked with no arguments, just as the example
        // program does.
        typeof(PhotoSortController).GetMethod(handler).Invoke(controller, null);
        Assert.Equal("a", File.ReadAllText(Path.Combine(folder, first, "a.jpg")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(folder, second, "b.png")));
        // The originals are still in the root, so sorting copies rather than moves.
        Assert.True(File.Exists(Path.Combine(folder, "a.jpg")) && File.Exists(Path.Combine(folder, "b.png")));
        Assert.Equal("整理完毕！", controller.msgText.GetComponent<Text>().text);
    }

    [Fact]
    public void RenamedCopiesAreNumberedOnFromTheFilesAlreadyThere()
    {
        Write("a.jpg", "a", Day);
        Write("b.png", "b", Day);
        controller.renameTog.GetComponent<Toggle>().isOn = true;
        controller.sortByDay();
        // The second run must continue from the two copies the first left in 20240506, giving
        // suffixes 2 and 3 instead of reusing 0 and 1.
        controller.sortByDay();
        var copies = Directory.GetFiles(Path.Combine(folder, "20240506")).Order().ToArray();
        Assert.Equal(new[] { "20240506_0", "20240506_1", "20240506_2", "20240506_3" }, copies.Select(Path.GetFileNameWithoutExtension));
        // Only the set of extensions per run is checked, since the order within a run is not.
        Assert.Equal(new[] { ".jpg", ".png" }, copies[..2].Select(Path.GetExtension).Order());
        Assert.Equal(new[] { ".jpg", ".png" }, copies[2..].Select(Path.GetExtension).Order());
        Assert.All(copies, copy => Assert.Equal(copy.EndsWith(".jpg") ? "a" : "b", File.ReadAllText(copy)));
    }

    [Fact]
    public void PickRepeatMovesAFileWhoseContentCameBefore()
    {
        Write("a.jpg", "same", Day);
        Write("b.jpg", "same", Day);
        string other = Write("c.jpg", "other", Day);
        File.SetAttributes(other, FileAttributes.ReadOnly);
        controller.pickRepeat();
        string moved = Assert.Single(Directory.GetFiles(Path.Combine(folder, "重复文件")));
        Assert.Equal("same", File.ReadAllText(moved));
        Assert.False(File.Exists(Path.Combine(folder, Path.GetFileName(moved))));
        // Of the two identical files only one is moved, so two files remain in the root: one copy
        // of "same" and c.jpg.
        Assert.Equal(2, Directory.GetFiles(folder).Length);
        Assert.True(File.Exists(other));
    }

    [Fact]
    public void PickRepeatFailsOnAFileHeldOpen()
    {
        string path = Write("a.jpg", "a", Day);
        // FileShare.None blocks every other open, so reading the file for its hash fails.
        using var held = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
        // Assert.Throws needs the exact type Exception, not a subclass.
        var error = Assert.Throws<Exception>(controller.pickRepeat);
        Assert.StartsWith("GetMD5HashFromFile() fail", error.Message);
    }
}
