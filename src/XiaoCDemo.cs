/*
 * Draws a test menu with immediate-mode GUI whose buttons open the login, mode-select and
 * health-data views through XiaoCManager, or quit the app.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class XiaoCDemo : MonoBehaviour {
    public GyroscopeCtr gyroscope;

    private void OnGUI()
    {
        GUI.skin.button.fontSize = 50;
        if (GUILayout.Button("登录窗口"))
        {
            // After login, the callback opens mode selection whatever flag it receives.
            XiaoCManager.Instance.OpenLoginView((flag) =>
            {
                XiaoCManager.Instance.OpenModeSelectView();
            });
        }
        if (GUILayout.Button("模式选择窗口"))
        {
            XiaoCManager.Instance.OpenModeSelectView();
        }
        if (GUILayout.Button("健康数据窗口"))
        {
            OpenHealthDataView();
        }
        if (GUILayout.Button("退出"))
        {
            Application.Quit();
        }
    }

    public void OpenHealthDataView()
    {
        // Passes the gyroscope's waist, neck and rotate values, with null as the last argument.
        XiaoCManager.Instance.OpenHealthDataView(gyroscope.waist, gyroscope.neck,gyroscope.rotate,null);
    }
}
