/*
 * Makes sure a local bundle list exists, then loads the bundle dependency data into
 * ResourceManager. When no local list is set, the list bundled in the streaming data is read, and
 * every entry is flagged mStreamFile. Both the list and the parsed dependency dictionary are
 * handed to ResourceManager.Instance. Failures in either step end the update with
 * UpdateError_ReadStreamingFileList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UpdateAction_LoadABDependInfo : UpdateAction
{
    protected override IEnumerator DoAction()
    {
        // The streaming list is read only when no earlier step produced a local list.
        if (UpdateControllerEx.instance.mLocalDataListInfo == null)
        {
            bool bHaveStreamFileList = true;
            LoadWWWFileHelp kLoadWWWFileHelp = LoadWWWFileHelp.LoadFile(UpdateFileName.FileList, ArchivePathType.ArchivePath_StreamingData);
            yield return kLoadWWWFileHelp.BeginLoad();
            if (kLoadWWWFileHelp.Error == null)
            {
                UpdateControllerEx.instance.mLocalDataListInfo = JsonHelp.ReadFromJsonString<ABDataInfoDict>(kLoadWWWFileHelp.Text);

                // A missing file, unparsable text and an empty dictionary all count as having no
                // streaming list.
                if (UpdateControllerEx.instance.mLocalDataListInfo == null)
                {
                    bHaveStreamFileList = false;
                }
                else
                {
                    if (UpdateControllerEx.instance.mLocalDataListInfo.mkDictABDataInfo.Count == 0)
                    {
                        bHaveStreamFileList = false;
                    }
                }
            }
            else
            {
                bHaveStreamFileList = false;
            }

            if (!bHaveStreamFileList)
            {
                OnUpdateEnd(UpdateError.UpdateError_ReadStreamingFileList);
            }



            // Entries are flagged even after an error, as long as a list was parsed. Later steps
            // read this flag to tell bundled entries from downloaded ones.
            if (UpdateControllerEx.instance.mLocalDataListInfo != null)
            {
                foreach (KeyValuePair<string, ABDataInfo> kv in UpdateControllerEx.instance.mLocalDataListInfo.mkDictABDataInfo)
                {
                    kv.Value.mStreamFile = true;
                }
            }
        }

        if (!m_bIEnumeratorEnd)
        {
            // ResourceManager gets the same list object, so later changes to one show up in the
            // other.
            ResourceManager.Instance.kLocalDataListInfo = UpdateControllerEx.instance.mLocalDataListInfo;


            // load depend text
            WWWLoader kWWWLoader = ResourceManager.Instance.AsyncLoad(UpdateFileName.DependName, ResourceGroup.ResourceGroupInvalid);
            // Polls once per frame until the dependency file load completes.
            while (!kWWWLoader.isDone)
            {
                yield return null;
            }
            if (kWWWLoader.Error == null)
            {
                ResourceManager.Instance.kLocalDependInfoDict = JsonHelp.ReadFromJsonString<ABDependInfoDict>(kWWWLoader.www.text);
                
                Debug.Log("!!!!!!!!!!!!!!!!set up ABDependInfoDict");
            }
            else
            {
                // A failed dependency load ends the update with the local list error, so the
                // chain reports it.
                OnUpdateEnd(UpdateError.UpdateError_ReadStreamingFileList);
            }
            // The loader is released whether the dependency load succeeded or failed.
            ResourceManager.Instance.UnloadWWWLoader(kWWWLoader, false);
        }
	}
}
