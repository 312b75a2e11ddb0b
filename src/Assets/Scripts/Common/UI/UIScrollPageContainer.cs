/*
 * Pages through a container's children with optional previous and next buttons, through a
 * PageTurner that is built on first access. Reading pageTurner creates it, hooks both buttons to
 * clickHandler and sets which buttons show. Each turn then moves the page and refreshes the
 * buttons.
 */
using UnityEngine;

//翻页容器: 子物体 page* 为各页, 前后按钮翻页
public class UIScrollPageContainer : MonoBehaviour
{
    public UIButton prevButton;
    public UIButton nextButton;

    protected PageTurner _pageTurner;

    public PageTurner pageTurner
    {
        get
        {
            if (_pageTurner == null)
            {
                _pageTurner = new PageTurner(transform, null, null);
                if (prevButton)
                {
                    EventDelegate.Add(prevButton.onClick, clickHandler);
                }
                if (nextButton)
                {
                    EventDelegate.Add(nextButton.onClick, clickHandler);
                }
                configButton();
            }
            return _pageTurner;
        }
    }

    public void setIndicator(PageIndicator indicator)
    {
        pageTurner.pageIndicator = indicator;
    }

    public void setDelegate(PageTurner.PageTurnerDelegate turnPageCallBack)
    {
        pageTurner.setOnTurnPageCallBack(turnPageCallBack);
    }

    public virtual void turnPage(int pageChanged)
    {
        pageTurner.turnPage(pageChanged);
        configButton();
    }

    protected void clickHandler()
    {
        // Any button other than prevButton turns forward.
        turnPage(UIButton.current == prevButton ? -1 : 1);
    }

    //第一页隐藏前翻按钮, 最后一页隐藏后翻按钮
    public void configButton()
    {
        // Reads _pageTurner directly, so pageTurner must have been read first. With maxPage 3,
        // index 0 hides prev and index 2 hides next.
        if (prevButton)
        {
            NGUITools.SetActive(prevButton.gameObject, _pageTurner.currentPageIndex > 0);
        }
        if (nextButton)
        {
            NGUITools.SetActive(nextButton.gameObject, _pageTurner.currentPageIndex < _pageTurner.maxPage - 1);
        }
    }
}
