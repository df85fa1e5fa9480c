/*
 * Keeps the list of saved calibration frames shown for hand-eye calibration, each with a robot-arm
 * pose string. Rows enter one at a time through AddImg or by rescanning the tool's images folder
 * in UpdateSavedImgs; both take the pose from the tool's current MechanicalArmXYZ and
 * MechanicalArmAngle. PoseDic is keyed by image file name and keeps the pose stored when a file
 * was first seen. The DeleteImg overloads remove one row and renumber the rest so Index stays
 * 1..n.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;

using BraviLio.App;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool.UI;

namespace BraviLio.Tool.UI.ViewModel
{
    public class HandEyeCalibToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// One row of the saved-frame list. Index is the 1-based position shown and is rewritten
        /// after deletions, while PoseIndex keeps the zero-based number given to AddImg and is what
        /// DeleteImg(int) matches on.
        /// </summary>
        public class SavedFrameListViewItemModel : ObservableObject
        {
            public int Index { get => GetProperty<int>(); set => SetProperty<int>(value); }

            public string ImgUrl { get; set; } = "";
            public string ImgName { get; set; } = "";

            public ImageSource ImgSrc { get; set; }
            public string Pose { get; set; } = "";
            public int PoseIndex { get; set; }
            public bool IsValid { get; set; }
        }

        /// <summary>
        /// Snapshot of an arm pose. The constructor copies the components into new values, and
        /// ToString gives the same two-line text as ToPoseString.
        /// </summary>
        public struct PoseData
        {
            public PoseData(Point3f trans, Vec3f rot)
            {
                this.Trans = new Point3f(trans.X, trans.Y, trans.Z);
                this.Rot = new Vec3f(rot.X, rot.Y, rot.Z);
            }

            public override string ToString()
            {
                return "Pos = " + Trans.ToString() + "\n Angle = " + Rot.ToString();
            }
            Point3f Trans;
            Vec3f Rot;

        }

        public double ErrorCoef { get => GetProperty<double>(); set => SetProperty<double>(value); }
        public double ThreshRmsT { get; set; }
        public double ThreshRmsR { get; set; }

        public RoutedCommand DeleteSavedImgCommand { get => GetProperty<RoutedCommand>(); set => SetProperty<RoutedCommand>(value); }

        public ObservableCollection<SavedFrameListViewItemModel> SavedImgList = new ObservableCollection<SavedFrameListViewItemModel>();

        public Dictionary<string, PoseData> PoseDic = new Dictionary<string, PoseData>();

        HandEyeCalibTool _tool;
        public HandEyeCalibToolResultInfoViewModel(HandEyeCalibTool tool)
        {
            _tool = tool;

            DeleteSavedImgCommand = new RoutedCommand();

            SavedImgList = new ObservableCollection<SavedFrameListViewItemModel>();
        }
        string ToPoseString(Point3f Trans, Vec3f Rot)
        {
            return "Pos = " + Trans.ToString() + "\n Angle = " + Rot.ToString();
        }
        /// <summary>
        /// PoseIndex keeps index and Index shows index + 1, so frame 0 appears as 1; the pose text
        /// reflects the arm values at the time of the call.
        /// </summary>
        public void AddImg(int index, VisionImage img)
        {
            SavedFrameListViewItemModel savedFrameListViewItemModel = new SavedFrameListViewItemModel();
            savedFrameListViewItemModel.PoseIndex = index;
            savedFrameListViewItemModel.Index = index + 1;
            savedFrameListViewItemModel.ImgName = "color_" + index;
            savedFrameListViewItemModel.ImgSrc = img.ToBitmapSource();
            savedFrameListViewItemModel.Pose = ToPoseString(_tool.MechanicalArmXYZ, _tool.MechanicalArmAngle);
            SavedImgList.Add(savedFrameListViewItemModel);
        }
        public void UpdateSavedImgs()
        {
            // The folder is <base directory>/<tool Dir>/images; if it does not exist the list is
            // left as it is rather than cleared.
            string imgdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _tool.Dir, "images");
            Console.WriteLine("UpdateSavedImgs() = " + imgdir);
            if (Directory.Exists(imgdir))
            {
                SavedImgList.Clear();

                IEnumerable<string> images = Directory.EnumerateFiles(imgdir, "*.png");


                int nIndex = 1;
                foreach (string imgname in images)
                {
                    SavedFrameListViewItemModel savedFrameListViewItemModel = new SavedFrameListViewItemModel();
                    savedFrameListViewItemModel.Index = nIndex++;
                    // Drops the folder path and its separator, so <imgdir>\color_0.png becomes
                    // color_0.png, the key used by PoseDic and GetImgListIndex.
                    savedFrameListViewItemModel.ImgName = imgname.Substring(imgdir.Length + 1);
                    savedFrameListViewItemModel.ImgUrl = imgname;
                    // Only a file not yet in PoseDic gets the current arm pose; a file seen on an
                    // earlier scan keeps its stored pose.
                    if (!PoseDic.ContainsKey(savedFrameListViewItemModel.ImgName))
                    {
                        PoseDic.Add(savedFrameListViewItemModel.ImgName,
                            new PoseData(_tool.MechanicalArmXYZ, _tool.MechanicalArmAngle));
                    }
                    savedFrameListViewItemModel.Pose = PoseDic[savedFrameListViewItemModel.ImgName].ToString();
                    savedFrameListViewItemModel.IsValid = true;
                    SavedImgList.Add(savedFrameListViewItemModel);
                }
            }
        }

        /// <summary>
        /// Returns the position of the first row whose ImgName equals imgName (case-sensitive), or
        /// -1 when none matches.
        /// </summary>
        public int GetImgListIndex(String imgName)
        {
            int ret = -1;
            for (int i = 0, count = SavedImgList.Count; i < count; i++)
            {
                if (SavedImgList[i].ImgName == imgName)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        public void DeleteImg(string imgName)
        {
            int index = this.GetImgListIndex(imgName);
            if (index >= 0)
            {
                if (PoseDic.ContainsKey(SavedImgList[index].ImgName))
                {
                    PoseDic.Remove(SavedImgList[index].ImgName);
                }
                SavedImgList.RemoveAt(index);

                // Renumbers from 1, e.g. deleting the second of three rows turns 1,3 into 1,2.
                for (int i = 0; i < SavedImgList.Count; i++)
                {
                    SavedImgList[i].Index = i + 1;
                }
            }
        }

        /// <summary>
        /// Removes the first row whose PoseIndex equals index, not the row at that position, and
        /// leaves PoseDic untouched; a negative index does nothing.
        /// </summary>
        public async void DeleteImg(int index)
        {
            if (index >= 0)
            {
                for (int i = 0; i < SavedImgList.Count; i++)
                {
                    if (SavedImgList[i].PoseIndex == index)
                    {
                        SavedImgList.RemoveAt(i);
                        break;
                    }
                }

                for (int i = 0; i < SavedImgList.Count; i++)
                {
                    SavedImgList[i].Index = i + 1;
                }
            }
        }
    }
}
