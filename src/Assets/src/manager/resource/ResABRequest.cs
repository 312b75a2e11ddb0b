/*
 * Bundles a pending AssetBundleCreateRequest with the config, callbacks and parameter needed when
 * it finishes.
 */
using UnityEngine;

/// <summary>
/// 正在异步创建的资产包请求，ResManager.update里完成后回调
/// </summary>
public class ResABRequest
{
    public AssetBundleCreateRequest request;
    public ResConfig rConfig;
    public ResManager.LoadFinish rFinish;
    public object rParam;
    /// <summary>
    /// Optional second completion callback; defaults to null.
    /// </summary>
    public CallbackLoader.BundleFileCallBack rFinish2;

    public ResABRequest(AssetBundleCreateRequest request, ResConfig config, ResManager.LoadFinish finish, object param, CallbackLoader.BundleFileCallBack finish2 = null)
    {
        this.request = request;
        this.rConfig = config;
        this.rFinish = finish;
        this.rParam = param;
        this.rFinish2 = finish2;
    }
}
