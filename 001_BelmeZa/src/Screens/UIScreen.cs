using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Root component of a screen prefab that ScreenManager shows. InitInfos gets the info the
    /// screen was shown with, before the screen's Start.
    /// </summary>
    public class UIScreen : MonoBehaviour
    {
        /// <summary>
        /// Cameras that render the screen.
        /// </summary>
        public List<Camera> m_ScreenCameras = new List<Camera>();

        public virtual void InitInfos(object aInitInfo)
        {
        }

        /// <summary>
        /// ScreenManager drops a destroyed screen from its open screens by itself.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }
    }
}
