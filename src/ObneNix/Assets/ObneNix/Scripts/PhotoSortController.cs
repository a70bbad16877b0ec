/*
 * Copies the files of the folder typed into the input field into subfolders named by their
 * last-write year, month or day, and can rename each copy to the folder name plus a running
 * number. It can also move files with duplicate content into a subfolder. The three public sort
 * methods only pick a SortType and call sortFile, which reads the path and the rename toggle at
 * call time and reports status through showMsg. pickRepeat compares MD5 hex strings from
 * GetMD5HashFromFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;

public class PhotoSortController : MonoBehaviour
{
    public GameObject pathInput;
    public GameObject renameTog;
    public GameObject msgText;

    enum SortType
    { 
        YEAR,
        MONTH,
        DAY
    }

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
    }

    void showMsg(string msg)
    {
        msgText.GetComponent<Text>().text = msg;
    }

    /// <summary>
    /// Counts only files directly in dirPath whose names start with head. sortFile uses it to seed
    /// renamed copies, so a folder already holding two files starting with "201905" yields 2.
    /// </summary>
    int getFileNum(string dirPath,string head)
    {
        var files = Directory.GetFiles(dirPath);
        int num = 0;
        foreach (var path in files)
        {
            FileInfo fileInfo = new FileInfo(path);
            if (fileInfo.Name.StartsWith(head))
            {
                num++;
            }
        }
        return num;
    }

    void sortFile(SortType type)
    {
        showMsg("整理中……");
        string path = pathInput.GetComponent<InputField>().text;
        var files = Directory.GetFiles(path);
        Dictionary<string,int> fileNumDict = new Dictionary<string, int>();
        string lastDocname = null;
        string docName = null ;
        string docPath = string.Empty;
        string eachPath = string.Empty;
        bool isRenameFile = renameTog.GetComponent<Toggle>().isOn;
        foreach (var filePath in files)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            DateTime writeTime = fileInfo.LastWriteTime;
            switch (type)
            {
                case SortType.YEAR:
                    docName = writeTime.ToString("yyyy");
                    break;
                case SortType.MONTH:
                    docName = writeTime.ToString("yyyyMM");
                    break;
                case SortType.DAY:
                    docName = writeTime.ToString("yyyyMMdd");
                    break;
            }
            // The folder is created only when the name differs from the previous file's, and
            // CreateDirectory leaves an existing folder as it is.
            if (lastDocname != docName)
            {
                lastDocname = docName;
                docPath = path + "/" + lastDocname;
                Directory.CreateDirectory(docPath);
            }
            if (isRenameFile)
            {
                // Example: the first file going into an empty 201905 folder gets count 0 and
                // becomes 201905_0.jpg, and the next becomes 201905_1. A later run seeds from the
                // existing files and continues the numbering.
                if (!fileNumDict.ContainsKey(docName))
                { 
                    fileNumDict[docName] = getFileNum(docPath,docName);
                }
                else
                {
                    fileNumDict[docName]++;
                }
                eachPath = docPath + "/" + docName + "_" + fileNumDict[docName] + fileInfo.Extension;
            }
            else
            {
                eachPath = docPath + "/" + fileInfo.Name;
            }
            // Overwrite is true, so an existing file with the same target name is replaced. The
            // source files stay where they are.
            File.Copy(filePath,eachPath,true);
            Debug.Log("copyt file "+filePath+" to "+eachPath);
        }
        showMsg("整理完毕！");
    }


    public void sortByYear()
    {
        sortFile(SortType.YEAR);
    }

    public void sortByMonty()
    {
        sortFile(SortType.MONTH);
    }

    public void sortByDay()
    {
        sortFile(SortType.DAY);
    }


    /// <summary>
    /// Hashes only top-level files, in Directory.GetFiles order. The first file with a given hash
    /// stays, and each later match is moved into the subfolder.
    /// </summary>
    public void pickRepeat()
    {
        string path = pathInput.GetComponent<InputField>().text;
        var files = Directory.GetFiles(path);
        string docPath = path + "/重复文件";
        Directory.CreateDirectory(docPath);
        HashSet<string> md5FileSet = new HashSet<string>();
        foreach (var eachFile in files)
        {
            string md5 = GetMD5HashFromFile(eachFile);
            if (!md5FileSet.Contains(md5))
            {
                md5FileSet.Add(md5);
            }
            else
            {
                FileInfo fileInfo = new FileInfo(eachFile);
                File.Move(eachFile, docPath + "/" + fileInfo.Name);
            }
        }
    }

    /// <summary>
    /// Returns the MD5 of the file's contents as 32 lowercase hex characters, two per byte of the
    /// 16-byte hash. Any failure is rethrown as a plain Exception carrying the original message.
    /// </summary>
    static string GetMD5HashFromFile(string fileName)
    {
        try
        {
            FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("GetMD5HashFromFile() fail, error:" + ex.Message);
        }
    }


}
