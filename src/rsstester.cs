using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Log;
using Assets.Scripts.Rss;
using UnityEngine;

public class rsstester : MonoBehaviour
{
    // Структура канала RSS
    public struct channel
    {
        public string title;			// Заголовок ленты новостей
        public string link;				// URL сайта, страницы
        public string description;		// Описание
        public string docs;				// Содержит URL страницы где описан формат используемого XML документа
        public string managingEditor;	// почтовый адрес для связи с лицом, управляющим содержимым сайта.
        public string webMaster;		// почтовый адрес для связи с человеком, ответственным за техническое состояние Web сайта.
        public string lastBuildDate;	// Дата и время последнего обновления в формате RFC 822.
        public List<items> item;		// Описание новости
    }
    // Структура новости сайта
    public struct items
    {
        public string title;			// Заголовок новости
        public string category;			// Категория новости
        public string creator;			// Автор новости
        public string guid;				// id новости?
        public string link;				// URL страницы с новостью
        public string pubDate;			// Дата и время публикации  в формате RFC 822.
        public string description;		// Содержание новости
    }
    // Потоковое чтение из XML документа
    private XmlTextReader rssReader;
    // XML документ
    private XmlDocument rssDoc;
    private XmlNode nodeRss;		// Нода XML документа по корневому тегу RSS
    private XmlNode nodeChannel;	// Нода XML документа канала
    private XmlNode nodeItem;		// Нода XML документа новости
    // Основная структура объекта rsstester
    public channel rowNews;

    public GameObject Content;//контент для новостей

    void Start()
    {
        // Запускаем корутину чтения RSS

        StartCoroutine(LoadRss());
    }

    void Update()
    {
        float height = 0;

        // Restacks every child each frame: 20 above each centre, 10 below, so heights 100 and 60
        // put centres at -70 and -180.
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            height -= (Content.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta.y / 2 + 20);
            Content.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector3(0, height, 0);
            height -= (Content.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta.y / 2 + 10);

            // Entries reaching below Content's height are hidden; this class never reactivates
            // them, and they still take space in the stack.
            if (Mathf.Abs(height) > Content.GetComponent<RectTransform>().sizeDelta.y)
            {
                Content.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Downloads the feed, fills rowNews and builds one NewsPrefab per item under Content; Dispose
    /// runs only if no exception is thrown first.
    /// </summary>
    private IEnumerator LoadRss()
    {
        // Грузим RSS через WWW
        string rsspath = "http://news.example/category/news/feed/";
        WWW www = new WWW(rsspath);

        // Yield wait until request is done
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // Получаем строку XML документа
            string xmlString = www.data;

            XmlDocument rssDoc = new XmlDocument();
            // No resolver, so external DTDs and entities are not fetched.
            rssDoc.XmlResolver = null;

            rssDoc.LoadXml(xmlString);

            XmlNodeList rssNodes;

            rssNodes = rssDoc.SelectNodes("rss/channel");

            // Item(0) is null for a feed without rss/channel, which throws here.
            XmlNode rssSubNode = rssNodes.Item(0).SelectSingleNode("title");
            string title = rssSubNode != null ? rssSubNode.InnerText : string.Empty;
            rowNews.title = title;

            rowNews.item = new List<items>();
            // Читаем RSS канал в массив структур --------------------------------------------------------

            rssNodes = rssDoc.SelectNodes("rss/channel/item");

            // Missing title, link or description become empty strings; other item fields stay
            // null.
            foreach (XmlNode rssNode in rssNodes)
            {
                rssSubNode = rssNode.SelectSingleNode("title");
                title = rssSubNode != null ? rssSubNode.InnerText : string.Empty;
                rssSubNode = rssNode.SelectSingleNode("link");
                string link = rssSubNode != null ? rssSubNode.InnerText : string.Empty;
                rssSubNode = rssNode.SelectSingleNode("description");
                string description = rssSubNode != null ? rssSubNode.InnerText : string.Empty;

                items chanelFeed = new items
                {
                    title = title,
                    description = description,
                    link = link,
                };

                rowNews.item.Add(chanelFeed);
            }

            float pos = 0;

            foreach (var item in rowNews.item)
            {
                // NewsPrefab must sit in a Resources folder with RssFeed and RectTransform
                // components.
                GameObject rss = Instantiate(Resources.Load("NewsPrefab")) as GameObject;
                // Setting parent keeps the world transform, so scale is reset to one after
                // reparenting.
                rss.transform.parent = Content.transform;                
                rss.GetComponent<RssFeed>().Init(item.title,item.description,item.link);
                rss.transform.localScale = Vector3.one;

                // Same spacing as Update, which reapplies positions from the next frame on.
                pos -= (rss.GetComponent<RectTransform>().sizeDelta.y / 2 + 20);
                rss.transform.localPosition = new Vector3(0, pos, 0);
                pos -= (rss.GetComponent<RectTransform>().sizeDelta.y / 2 + 10);
            }
        }
        else
        {
            ScLogger.E("ERROR: " + www.error.ToString(),ScLogger.ModuleType.Unknown);
        }
        www.Dispose();
        www = null;
    }
}
