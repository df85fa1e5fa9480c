/*
 * Holds the sphere result values for display: Euler angles, a translation, a radius and an
 * IntersectMode text. It also holds a list of three localized mode names. The properties only
 * store and return what they are given.
 */
using System.Collections.Generic;
using System.Text;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dPlane3dSphere3dToolResultInfoViewModel:ObservableObject
    {
        /// <summary>
        /// This is a public field, not a notifying property. Its three strings are read from
        /// LanguageManage once, when each instance is created, so a later language change does not
        /// alter an existing list.
        /// </summary>
        public List<string> IntersectModes = new List<string>
        {
            LanguageManage.GetString("Intersect3dPlane3dSphere3dTool_Intersection"),
            LanguageManage.GetString("Intersect3dPlane3dSphere3dTool_Tangency"),
            LanguageManage.GetString("Intersect3dPlane3dSphere3dTool_Detachment")
        };

        public Intersect3dPlane3dSphere3dToolResultInfoViewModel()
        {
            
        }

        public double EulerX
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double EulerY
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double EulerZ
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double TranslationX
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double TranslationY
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double TranslationZ
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double Radius
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// This is a plain string, not an index into IntersectModes, and nothing here ties the two
        /// together.
        /// </summary>
        public string IntersectMode
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }
    }
}
