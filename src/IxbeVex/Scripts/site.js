// IxbeVex 页面公用脚本
const $ = id => document.getElementById(id);
const q = name => new URLSearchParams(location.search).get(name) || '';
// POST 表单数据，取回 JSON
const post = (url, data) => fetch(url, { method: 'POST', body: new URLSearchParams(data || {}) }).then(r => r.json());
// 需要会员登录：已登录时以登录名调用 then，否则去登录页
const member = then => post('/User/islogin').then(r => r.code == '200' ? then(r.loginname) : location.href = '/User/Login');
// 需要管理员登录
const admin = then => post('/Admin/islogin').then(r => r.flag == '200' ? then(r.admin) : location.href = '/Admin/Login');
// 表单提交后 history.go(-1) 回到本页时重新载入
addEventListener('pageshow', e => e.persisted && location.reload());

// 表格：表头 heads，每条记录一行，row(记录) 给出各单元格
function table(el, heads, items, row) {
  el.innerHTML = items && items.length
    ? '<tr><th>' + heads.join('</th><th>') + '</th></tr>' + items.map(i => '<tr><td>' + row(i).map(c => c == null ? '' : c).join('</td><td>') + '</td></tr>').join('')
    : '<tr><td>没有记录</td></tr>';
}

// 分页表格：url 返回 {data: Page}；返回的函数重新载入第 n 页（不给 n 为当前页）
function paged(url, args, el, heads, row) {
  let page = 1;
  const load = n => post(url, Object.assign({ pageItem: page = n || page, limit: 10 }, args)).then(r => {
    const p = r.data;
    table(el, heads, p && p.Items, row);
    if (!p || !p.TotalPages) return;
    const c = el.createCaption();
    c.innerHTML = `第 ${p.CurrentPage} 页，共 ${p.TotalPages} 页 <button>上一页</button> <button>下一页</button>`;
    const b = c.querySelectorAll('button');
    b[0].disabled = page <= 1;
    b[1].disabled = page >= p.TotalPages;
    b[0].onclick = () => load(page - 1);
    b[1].onclick = () => load(page + 1);
  });
  load(1);
  return load;
}

// 分类菜单：一级分类及其二级分类，二级分类链接到图书列表
function categories(ul) {
  post('/Category/CategoryFirst').then(r => r.data.forEach(f => {
    const li = ul.appendChild(document.createElement('li'));
    li.textContent = f.cname;
    post('/Category/CategorySecond', { pid: f.cid }).then(s => li.innerHTML += '<ul>' + s.data.map(c => `<li><a href="/Book/BookList?cid=${c.cid}">${c.cname}</a></li>`).join('') + '</ul>');
  }));
}

// 图书分页列表：条件取自本页地址（编码后交给 getBookList，由它解码）
function books(el, url) {
  const cond = {};
  ['cid', 'question', 'bname', 'author', 'press'].forEach(k => { if (q(k)) cond[k] = encodeURIComponent(q(k)); });
  paged(url || '/Book/getBookList', cond, el, ['', '书名', '作者', '出版社', '定价', '现价'],
    b => [`<img src="${b.image_b}" height="60">`, `<a href="/Book/BookDetail?bid=${b.bid}">${b.bname}</a>`, b.author, b.press, b.price, b.currPrice]);
}

// 注册、找回密码：输入时校验（{result: true} 为通过），结果显示在该行末尾
const check = (input, action, msg) => post('/User/' + action, { [input.name]: input.value })
  .then(r => input.parentNode.lastElementChild.textContent = r.result ? '' : msg);
const sendCode = () => post('/User/ajaxSendEmail', { sendEmail: 1, email: $('email').value })
  .then(r => alert(r.result ? '激活码已发送到邮箱' : '发送失败'));
