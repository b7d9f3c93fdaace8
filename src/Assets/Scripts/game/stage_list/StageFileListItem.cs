/*
 * Shows one file entry labelled with the last '/' segment of its path (e.g. "a/b/c.csv" shows
 * "c.csv") and passes the full path to the callback on click; setData needs Awake to have run.
 */
using UnityEngine;


public class StageFileListItem : MonoBehaviour
{
    private UILabel label;
    private string path;
    private System.Action<string> callback;

    private void Awake()
    {
        label = transform.FindChild("label_text").GetComponent<UILabel>();
    }

    public void setData(string _path, System.Action<string> _callback)
    {
        string[] parse = _path.Split("/".ToCharArray());

        label.text = parse[parse.Length - 1];
        path = _path;
        callback = _callback;

    }

    public void onClickOpen()
    {
        callback(path);
    }
}
