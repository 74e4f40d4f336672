/*
 * Collects each distinct resource path passed to RegisterRequest, and on Flush writes them all,
 * sorted, to res_report.txt under the persistent data path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Assets.Scripts.Engine;

public class ResourceTracker : SimpleSingleton<ResourceTracker>
{
    private HashSet<string> m_Requests = new HashSet<string>();

    public void RegisterRequest(string resPath)
    {
        if (!m_Requests.Contains(resPath))
            m_Requests.Add(resPath);
    }

    public void Flush()
    {
        // The set has no order, so the paths are copied into a list and sorted so the report is
        // deterministic.
        List<string> sortedRequests = new List<string>(m_Requests);
        sortedRequests.Sort();
        StreamWriter stream = new StreamWriter(UnityEngine.Application.persistentDataPath + Path.AltDirectorySeparatorChar + "res_report.txt");
        foreach (string resFile in sortedRequests)
        {
            stream.WriteLine(resFile);
        }
        stream.Close();
    }
}
