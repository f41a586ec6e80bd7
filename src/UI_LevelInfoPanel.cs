/*
 * Fills a level-information panel and shows collection progress as a row of images, the first
 * collectionCount tinted white and the rest grey. Start greys all of them and hides the start and
 * collection groups. While the collection group is active, Update clamps the public
 * collectionCount to 0 through collectionImage.Count. It recolours the images only when that value
 * differs from the last one applied.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_LevelInfoPanel : MonoBehaviour
{
    public bool showingChapter; // 布尔符 是否正在显示章节
    public Text locationTitle;
    public Text locationText;
    public Image levelImage;
    public Text levelTitle;
    public Text levelText;
    public GameObject deathPenaltyObj; // 死亡惩罚对象
    public Text deathPenaltyPoint; // 死亡惩罚分数
    public GameObject collection; // collection组合对象 管理收集要素
    public GameObject start; // start组合对象 管理start部分
    public int collectionCount; // 收集进度

    /// <summary>
    /// Starts at 0 to match the RefreshCollectionImage(0) call in Start, so a count of 0 triggers
    /// no second refresh.
    /// </summary>
    private int _collectionCount; // 私有的收集进度

    public List<Image> collectionImage; // 收集显示照片

    // 初始化函数
private void Start()
    {
        RefreshCollectionImage(0); //先把收集进度设为0%
        start.SetActive(false);
        start.GetComponent<RectTransform>().anchoredPosition = new Vector2(250, 30);
        collection.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
        if (collection.activeSelf) //当collection激活，收集进度不再是占位符
        {
            if (collectionCount < 0) //收集进度最小为0
            {
                collectionCount = 0;
            }
            if (collectionCount > collectionImage.Count) //收集进度最大为收集图片的数量
            {
                collectionCount = collectionImage.Count;
            }

            if (collectionCount != _collectionCount) //如果收集进度发生变化 刷新收集图片
            {
                _collectionCount = collectionCount;
                RefreshCollectionImage(_collectionCount);
            }
        }
    }

    // 显示收集图片的内容 参数为收集成功的数量
    private void RefreshCollectionImage(int count)
    {
        // e.g. with 5 images and count 2, indexes 0 and 1 turn white and 2 to 4 grey.
        for (int i = 0; i < collectionImage.Count; i++)
        {
            if (i < count) //如果循环数小于收集到的数量 显示白色菱形
            {
                collectionImage[i].color = new Color(1f, 1f, 1f, 1f);
            }
            else //否则显示灰色菱形
            {
                // Each grey channel equals 120/255.
                collectionImage[i].color = new Color(0.47058823529411764f, 0.47058823529411764f, 0.47058823529411764f, 1f);
            }
        }
    }
}
