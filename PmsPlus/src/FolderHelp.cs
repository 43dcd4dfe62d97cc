/*
 * Walks a directory tree depth-first and appends each file's full path to the shared Com.fileList,
 * listing a folder's own files before descending into its subfolders.
 */
using System.Collections.Generic;
using System.IO;
 

namespace PmsPlus
{
    class FolderHelp
    {
        //获得 Folder的控制权
        public DirectoryInfo theFolder;
        //或得 fileType文件的所有文件路径
        public void getAllFilePathName(FolderHelp folderHelp)
        {

            List<string> fileArrList = new List<string>();
            // The folder is read from the argument, not from this instance. GetDirectories and
            // GetFiles throw if the folder is missing or unreadable.
            DirectoryInfo thefolder = folderHelp.theFolder;
            FileInfo[] arrFile;
            DirectoryInfo[] nextFolder = thefolder.GetDirectories();
            //遍历 文件夹所有任文件
            arrFile = thefolder.GetFiles();
            for (int j = 0; j < arrFile.Length; j++)
            { Com.fileList.Add(arrFile[j].FullName); }


            if (nextFolder.Length != 0)
            {
                for (int i = 0; i < nextFolder.Length; i++)
                {


                    folderHelp = new FolderHelp();

                    folderHelp.theFolder = nextFolder[i];

                    folderHelp.getAllFilePathName(folderHelp);

                }

            }
        }
    }
}
